/*
 * Sends the session GUID with a list of services and their last sync times.
 */
using System;
using System.Collections.Generic;

namespace ValdaDor.Mobile.Models.Old.Models.Outbound.Sync
{
    public class SynchronisationListRequestModel
    {
        public Guid? SessionUID { get; set; }
        public List<Models.Sync.SyncItem> SyncList { get; set; }
    }
}
