using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace PasswordServer.Client.Logging
{
    /// <summary>
    /// Traces performance of code and logs out to session logger
    /// </summary>
    public class PerformanceTrace : IDisposable
    {
        /// <summary>
        /// The stopwatch starts at construction, so the time measured runs up to Dispose.
        /// </summary>
        public PerformanceTrace(string location)
        {
            Timer = Stopwatch.StartNew();
            Location = location;
        }

        private string Location { get; }

        private Stopwatch Timer { get; }

        /// <summary>
        /// Starts a new performance trace
        /// </summary>
        /// <param name="location">Optional identifier of the code being tested. Defaults to calling method name.</param>
        public static IDisposable Start([CallerMemberName] string location = null) => new PerformanceTrace(location);

        public void Dispose()
        {
            Timer.Stop();
            // Resolves the logger from the app host at dispose time, so the host must be built by
            // then.
            var logger = App.Current.Host.Services.GetRequiredService<ILoggerProvider>().CreateLogger(nameof(PerformanceTrace));
            // Written at Trace level, so it shows only where trace logging is enabled.
            logger.LogTrace("{Location}: {Elapsed:g} Elapsed", Location, Timer.Elapsed);
        }
    }
}
