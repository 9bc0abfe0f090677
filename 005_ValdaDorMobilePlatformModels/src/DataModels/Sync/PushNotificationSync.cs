using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Models.DataModels.Sync.Interfaces;
using System;
using System.Collections.Generic;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Sync
{
    /// <summary>
    /// Model use to hold last sync date and time, number of records returned, and list of records returned.
    /// </summary>
    public class PushNotificationSync : ISyncBaseModel<PushNotificationGroup>
    {
        /// <summary>
        /// Gets or Sets last sync date and time 
        /// </summary>
        public DateTimeOffset LastSync { get; set; } = DateTimeOffset.MinValue;

        /// <summary>
        /// Gets or Sets last number of records returned after a sync was made.
        /// </summary>
        public int Count { get; set; } = 0;

        /// <summary>
        /// Starts false, and nothing here ties it to LastSync or Count, so it has to be set on its
        /// own after a sync.
        /// </summary>
        public bool HasNeverSynced { get; set; } = false;

        /// <summary>
        /// Gets or Sets last recrods returned after a sync was made.
        /// </summary>
        public List<PushNotificationGroup> ItemsToSync { get; set; } = new List<PushNotificationGroup>();
    }
}
