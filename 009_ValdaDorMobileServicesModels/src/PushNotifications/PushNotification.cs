/*
 * A stored push notification: subject and body, the app link with its id, creation and update
 * times, a read flag with an optional read time, its category, and a Payload holding the ids of
 * the items it concerns.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.PushNotifications
{
    public class PushNotification
    {
        public int Id { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int AppLinkId { get; set; }
        public string AppLink { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime LastUpdated { get; set; }
        public bool IsRead { get; set; }
        public DateTime? ReadTimestamp { get; set; }
        public PushCategory Category { get; set; }
        public PushPayload Payload { get; set; }
    }
}
