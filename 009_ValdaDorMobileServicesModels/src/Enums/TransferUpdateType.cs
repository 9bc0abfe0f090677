/*
 * Kinds of transfer update, numbered one to nine. They cover creation, time, location and driver
 * changes, cancellation, and an arrival alarm.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum TransferUpdateType
    {
		Create = 1,
		PickupTimeChanged = 2,
		PickupDropOffLocationChanged = 3,
		DriverNameChanged = 4,
		DriverEtaChanged = 5,
		DriverLocationChanged = 6,
		Cancelled = 7,
		Driver5MinuteArrivalAlarm = 8,
		TripEndEtaChanged = 9
	}
}
