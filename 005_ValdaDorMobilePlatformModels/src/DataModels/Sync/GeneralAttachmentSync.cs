using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Sync.Interfaces;
using System;
using System.Collections.Generic;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Sync
{
    /// <summary>
    /// Model use to hold last sync date and time, number of records returned, and list of records returned.
    /// This is for general data for a page to sync and the only difference from AttachmentSync
    /// is that it is not dependend on dynamic fields 
    /// </summary>
    public class GeneralAttachmentSync : ISyncBaseModel<Attachment>
    {
        /// <summary>
        /// Starts at the earliest possible value until a sync records its time.
        /// </summary>
        public DateTimeOffset LastSync { get; set; } = DateTimeOffset.MinValue;

        public int Count { get; set; } = 0;

        /// <summary>
        /// A separate flag that starts false and is not derived from LastSync or Count.
        /// </summary>
        public bool HasNeverSynced { get; set; } = false;

        public List<Attachment> ItemsToSync { get; set; } = new List<Attachment>();
    
    }
}
