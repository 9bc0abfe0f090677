/*
 * An update on a transfer, linked back to its trip by CartId, CartGuid and ItemNumber. These match
 * the cart Guid and item number that GetTransferUpdates puts in its path. The driver's ETA and
 * position are nullable, so an update may lack them.
 */
using System;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Travel.Transfer
{
    public class TransferUpdate
    {
        public long Id { get; set; }
        public TransferUpdateType Type { get; set; }
        public DateTime PickupDate { get; set; }
        public string PickupLocation { get; set; }
        public string DropOffLocation { get; set; }
        public string DriverName { get; set; }
        public DateTime? DriverEta { get; set; }
        public double? DriverLatitude { get; set; }
        public double? DriverLongitude { get; set; }
        public string TripReference { get; set; }
        public bool IsCancelled { get; set; }
        public int CartId { get; set; }
        public Guid CartGuid { get; set; }
        public short ItemNumber { get; set; }
    }
}
