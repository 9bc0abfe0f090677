// Stands in for Xamarin.Forms.Forms (Forms.Init) of the Android platform of Xamarin.Forms
// (Xamarin.Forms.Platform.Android). No Android views exist here: Init gives Xamarin.Forms the
// platform services it needs to create, bind and run pages headless, and answers the alerts and
// action sheets that pages show (see PageDialogs).
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly object Gate = new object();

        public static bool IsInitialized { get; private set; }

        /// <summary>The activity handed to the last Init.</summary>
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            lock (Gate)
            {
                Context = activity;
                if (IsInitialized)
                {
                    return;
                }

                Device.PlatformServices = new HeadlessPlatformServices();
                Device.Info = new HeadlessDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlowDirection(FlowDirection.LeftToRight);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new HeadlessSystemResourcesProvider());
                PageDialogs.Subscribe();
                IsInitialized = true;
            }
        }
    }
}
