/*
 * Describes sync state: an item count, the last sync time, a never-synced flag and the items still
 * to sync.
 */
using System;
using System.Collections.Generic;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Sync.Interfaces
{
    public interface ISyncBaseModel<T>
    {
        int Count { get; set; }
        DateTimeOffset LastSync { get; set; }
        bool HasNeverSynced { get; set; }
        List<T> ItemsToSync { get; set; }
    }
}
