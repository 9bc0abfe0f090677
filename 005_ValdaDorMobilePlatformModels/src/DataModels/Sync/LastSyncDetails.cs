/*
 * Keeps two sync timestamps, each starting six months before the UTC time the instance is created.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Sync
{
    public class LastSyncDetails
    {
        public DateTimeOffset TripsLastSync { get; set; } = DateTimeOffset.UtcNow.AddMonths(-6);

        public DateTimeOffset DashboardTripsLastSync { get; set; } = DateTimeOffset.UtcNow.AddMonths(-6);
    }
}
