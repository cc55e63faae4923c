/*
 * Turns the stored server setting into an https base URL and switches the Breadcrumbs experimental
 * feature on or off. Both URL entry points share BuildUrlBuilder, which normalises the raw value
 * and returns null when it cannot read an address; BuildUrl then falls back to the raw string. The
 * feature toggles read the experimental feature list from settings, change it and write it back.
 */
using System.Threading.Tasks;
using PasswordServer.Client.Providers.Interfaces;

namespace PasswordServer.Client.Extensions;

public static class SettingsProviderExtensions
    {
        private const string Scheme = "https";
        private const int DefaultPort = 10001;

        // Use when already available server data value (avoid accessing credential manager again)
        public static string GetServerUrl(this ISettingsProvider settings, string server)
        {
            return BuildUrl(server);
        }

        public static async Task<string> GetServerUrlAsync(this ISettingsProvider settings)
        {
            return BuildUrl(await settings.GetServerRawAsync());
        }

        private static string BuildUrl(string server)
        {
            var builder = BuildUrlBuilder(server);

            // fall back to raw server URL
            return builder != null ? builder.ToString() : server;
        }

        private static UriBuilder BuildUrlBuilder(string server)
        {
            if (string.IsNullOrWhiteSpace(server))
            {
                return null;
            }

            // One trailing slash is dropped before parsing, so "host/" and "host" give the same
            // result.
            if (server[^1] == '/')
            {
                server = server[..^1];
            }

            // Demo server (formerly known as instance)
            if (server.Trim().Length == 8 && int.TryParse(server, out _))
            {
                server += ".trial-instances.example";
                return new UriBuilder(Scheme, server);
            }

            // Without a scheme the value is taken as host or host:port: "vault.local:8443" gets
            // port 8443, while a bare host or a non-numeric port gets 10001, and more than one
            // colon yields null.
            if (!server.Contains("://"))
            {
                // Server address with port
                var split = server.Split(':');
                if (split.Length == 2)
                {
                    return int.TryParse(split[1], out var port)
                        ? new UriBuilder(Scheme, split[0], port)
                        : new UriBuilder(Scheme, split[0], DefaultPort);
                }

                if (split.Length == 1)
                {
                    return new UriBuilder(Scheme, split[0], DefaultPort);
                }

                return null;
            }

            // A value that has a scheme is parsed as is; if UriBuilder throws, the result is null
            // and the caller uses the raw string.
            try
            {
                return new UriBuilder(server);
            }
            catch (Exception)
            {
                // ignored
            }

            return null;
        }

        public static async Task<bool> IsBreadcrumbsFeatureEnabledAsync(this ISettingsProvider settingsProvider)
        {
            var experimentalFeatures = await settingsProvider.GetExperimentalFeaturesAsync();
            return experimentalFeatures.Contains("Breadcrumbs");
        }

        public static async Task EnableBreadcrumbsFeatureAsync(this ISettingsProvider settingsProvider)
        {
            var experimentalFeatures = await settingsProvider.GetExperimentalFeaturesAsync();
            // Returns without writing settings when the feature is already present, so enabling
            // twice changes nothing.
            if (experimentalFeatures.Contains("Breadcrumbs"))
            {
                return;
            }

            experimentalFeatures.Add("Breadcrumbs");
            await settingsProvider.SetExperimentalFeaturesAsync(experimentalFeatures);
        }

        public static async Task DisableBreadcrumbsFeatureAsync(this ISettingsProvider settingsProvider)
        {
            var experimentalFeatures = await settingsProvider.GetExperimentalFeaturesAsync();
            // Loops so that every duplicate entry is removed; settings are written back even when
            // nothing was removed.
            while (experimentalFeatures.Contains("Breadcrumbs"))
            {
                experimentalFeatures.Remove("Breadcrumbs");
            }

            await settingsProvider.SetExperimentalFeaturesAsync(experimentalFeatures);
        }
    }
