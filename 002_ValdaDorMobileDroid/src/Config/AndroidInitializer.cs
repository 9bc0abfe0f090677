/*
 * Registers the Android implementations of the shared platform services with Prism's container,
 * and applies Android-specific app setup while doing so. Each service is built once here and
 * registered as an instance, so every resolve returns that same object. It also replaces the HTTP
 * handler factory used by RestServiceFactory.
 */
using Prism;
using Prism.Ioc;
using Android.Webkit;
using Raygun4Xamarin.Forms;
using ValdaDor.Mobile.Platform;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Droid.Helpers;
using ValdaDor.Mobile.Droid.PlatformServices;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Droid.PlatformServices.Permissions;
using ValdaDor.Mobile.Droid.PlatformServices.FileManager;
using ValdaDor.Mobile.Droid.PlatformServices.PushNotifications;
using Prism.Services;
using Plugin.PushNotification;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace ValdaDor.Mobile.Droid.Config
{
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Makes the window resize when the soft keyboard opens, so focused inputs stay
            // visible. This needs Application.Current to be set by the time RegisterTypes runs.
            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);

            var fileManager = new FileManagerDroid();
            containerRegistry.RegisterInstance(typeof(IFileManager), fileManager);

            var keyboardHelper = new DroidKeyboardHelper();
            containerRegistry.RegisterInstance(typeof(IKeyboardHelper), keyboardHelper);

            var deviceInfoHelper = new DeviceInfoService();
            containerRegistry.RegisterInstance(typeof(IDeviceInfoService), deviceInfoHelper);

            var checkIfRooted = new CheckIfRooted();
            containerRegistry.RegisterInstance(typeof(ICheckIfRooted), checkIfRooted);

            // The factory builds a new AndroidClientHandler on each call, so every caller gets its
            // own handler backed by Android's native networking stack.
            RestServiceFactory.HttpHandler = () =>
            {
                return new Xamarin.Android.Net.AndroidClientHandler();
            };

            var pushNotificationPermission = new PushNotificationPermission();
            containerRegistry.RegisterInstance(typeof(IPushNotificationPermission), pushNotificationPermission);

            var readMediaImagesPermission = new ReadMediaImagesPermission();
            containerRegistry.RegisterInstance(typeof(IReadMediaImagesPermission), readMediaImagesPermission);

            //Push Notifications
            var pushNotificationService = new PushNotificationService(PrismApplicationBase.Current.Container.Resolve<IPageDialogService>());
            // The service above is built with an IPageDialogService resolved from the running
            // application's container during registration, so that dialog service must already be
            // resolvable when this method runs.
            containerRegistry.RegisterInstance(typeof(IPushNotificationService), pushNotificationService);
        }
    }
}
