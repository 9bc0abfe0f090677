using System;

namespace ValdaDor.Mobile.Services.Models.PushNotifications
{
    /// <summary>
    /// Ids of the item a push notification is about; each is null when the notification names no such item.
    /// </summary>
    public class PushPayload
    {
        public int? PushId { get; set; }
        public int? CartId { get; set; }
        public Guid? CartGuid { get; set; }
        public int? CartItemNumber { get; set; }
        public int? DocumentId { get; set; }
        public Guid? ApprovalGuid { get; set; }
        public Guid? FeedbackGuid { get; set; }
        public int? TransferUpdateId { get; set; }
    }
}
