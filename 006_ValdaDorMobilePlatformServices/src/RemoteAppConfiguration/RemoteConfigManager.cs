/*
 * Exposes one process-wide remote configuration service through Current and builds RemoteAppConfig
 * lazily on first access; ExecutionAndPublication ensures concurrent first callers receive the
 * same instance.
 */
using System;
using ValdaDor.Mobile.Abstractions.PlatformServices;

namespace ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration
{
    public class RemoteConfigManager
    {
        private static Lazy<IRemoteAppConfig> _implementation = new Lazy<IRemoteAppConfig>(() =>
        {
            return init();
        }, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        public static IRemoteAppConfig Current => _implementation.Value;

        static IRemoteAppConfig init()
        {
            return new RemoteAppConfig();
        }
    
    }
}
