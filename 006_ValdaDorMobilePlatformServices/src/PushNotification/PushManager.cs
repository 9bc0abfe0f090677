/*
 * Exposes one process-wide push handler through Current and creates the PushHandler on first
 * access; ExecutionAndPublication makes concurrent first callers share a single instance.
 */
using System;
using System.Net.Http;
using ValdaDor.Mobile.Abstractions.PlatformServices;

namespace ValdaDor.Mobile.Platform.Services.PushNotification
{
    public class PushManager
    {
        private static Lazy<IPushHandler> _implementation = new Lazy<IPushHandler>(() =>
        {
            return init();
        }, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        public static IPushHandler Current => _implementation.Value;

        static IPushHandler init()
        {
            return new PushHandler();
        }
    }
}
