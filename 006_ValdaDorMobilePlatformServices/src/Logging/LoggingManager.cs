/*
 * Exposes one process-wide logging service, built on first access to Current; the lazy wrapper
 * ensures concurrent first calls create only one instance.
 */
using System;
using ValdaDor.Mobile.Abstractions.PlatformServices;

namespace ValdaDor.Mobile.Platform.Services.Logging
{
    public class LoggingManager
    {
        private static readonly Lazy<ILoggingService> _implementation = new Lazy<ILoggingService>(() => new LoggingService(), 
            System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        public static ILoggingService Current => _implementation.Value;
    }
}
