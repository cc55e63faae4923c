// Stands in for the Plugin.Fingerprint package (not served here). A fingerprint reader is a device
// that this machine lacks, so this plain stand-in reports none available and never authenticates.
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new NoFingerprint();

        /// <summary>Android hands in how to find its current activity; nothing here needs it.</summary>
        public static void SetCurrentActivityResolver(Func<object> resolver)
        {
        }

        private sealed class NoFingerprint : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(false);

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration configuration) =>
                Task.FromResult(new FingerprintAuthenticationResult { Authenticated = false });
        }
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration configuration);
    }

    public class AuthenticationRequestConfiguration(string title, string reason)
    {
        public string Title { get; } = title;
        public string Reason { get; } = reason;
        public bool AllowAlternativeAuthentication { get; set; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; init; }
    }
}
