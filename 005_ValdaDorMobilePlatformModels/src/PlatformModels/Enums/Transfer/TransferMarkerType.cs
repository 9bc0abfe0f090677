/*
 * Map marker kinds numbered 0 to 3; Driver, at 0, is the default.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Transfer
{
    public enum TransferMarkerType
    {
        Driver = 0,
        User = 1,
        Pickup = 2,
        DropOff = 3
    }
}
