using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.PushNotifications
{
    /// <summary>
    /// The data of a received push message. CustomPayload holds the object named by CustomPayloadType.
    /// </summary>
    public class PushDataPayload
    {
        public int Id { get; set; }
        public bool Silent { get; set; }
        public bool SilencePushIfOpen { get; set; }
        public PushCategoryType Category { get; set; }
        public PushPayload Properties { get; set; }
        public string AppLink { get; set; }
        public PushCustomPayloadType CustomPayloadType { get; set; }
        public object CustomPayload { get; set; }
    }
}
