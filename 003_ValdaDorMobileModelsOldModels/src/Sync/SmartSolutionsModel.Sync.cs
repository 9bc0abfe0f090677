/*
 * One service name with its last sync time, which may be null.
 */
using System;

namespace ValdaDor.Mobile.Models.Old.Models.Sync
{
    public class SyncItem
    {
        public string ServiceName { get; set; }
        public DateTime? LastDateTime { get; set; }
    }
}
