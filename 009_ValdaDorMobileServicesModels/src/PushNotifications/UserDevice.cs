/*
 * A user's device for push messages: its push token, model, operating system, app version and
 * platform.
 */
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.PushNotifications
{
    public class UserDevice
    {
        public string PushToken { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceOs { get; set; }
        public string AppVersion { get; set; }
        public PlatformType Platform { get; set; }
    }
}
