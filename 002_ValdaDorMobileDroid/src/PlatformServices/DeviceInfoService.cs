using System;
using ValdaDor.Mobile.Abstractions.PlatformServices;

namespace ValdaDor.Mobile.Droid.PlatformServices
{
    public class DeviceInfoService : IDeviceInfoService
    {
        /// <summary>
        /// Ends the app's process, as Android does when an app kills its own process.
        /// </summary>
        public void CloseApplication()
        {
            Environment.Exit(0);
        }
    }
}
