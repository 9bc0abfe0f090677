/*
 * Carries one update for a transfer: type, pickup date and places, driver name, arrival time and
 * position, trip reference, a cancellation flag, and the cart and item it belongs to. It derives
 * from BindableBase, but its auto-properties never call SetProperty, so no change notification is
 * raised.
 */
using Prism.Mvvm;
using System;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Transfer
{
	public class TransferUpdate : BindableBase
	{
		public long Id { get; set; }

		public TransferUpdateType Type { get; set; }

		public DateTime PickupDate { get; set; }

		public string PickupLocation { get; set; } = "";
		public string DropOffLocation { get; set; } = "";

		/// <summary>
		/// DriverName has no initializer and stays null until set, unlike the location and
		/// reference strings.
		/// </summary>
		public string DriverName { get; set; }

		public DateTime? DriverEta { get; set; }

		public double? DriverLatitude { get; set; }

		public double? DriverLongitude { get; set; }

		public string TripReference { get; set; } = "";

		public bool IsCancelled { get; set; }

		public int CartId { get; set; }
		public Guid CartGuid { get; set; }

		public short ItemNumber { get; set; }
	}
}
