#nullable disable
using System;
using System.Threading;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Services.AppLink;

namespace ValdaDor.Mobile.Platform.Services.AppLink
{
    /// <summary>
    /// Platform-Specific App Link Handler
    /// </summary>
    public class AppLinkManager
    {
        /// <summary>
        /// The handler is created on first read of Current; ExecutionAndPublication lets only one
        /// thread run the factory, and every caller then gets that same instance.
        /// </summary>
        private static readonly Lazy<IAppLinkHandler> _implementation = new Lazy<IAppLinkHandler>(
                                                        () => initAppLinkManager(), LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Instance of spplink handler to use throughout n the lifetime of the app
        /// </summary>
        public static IAppLinkHandler Current => _implementation.Value;

        /// <summary>
        /// The factory runs at most once, so a throw here surfaces on first access to Current and
        /// Lazy caches that exception for later reads too.
        /// </summary>
        private static IAppLinkHandler initAppLinkManager()
        {
            return new AppLinkHandler();
        }
    }
}
