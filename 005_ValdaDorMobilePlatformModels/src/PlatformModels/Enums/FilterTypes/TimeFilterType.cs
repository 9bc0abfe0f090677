/*
 * Time-of-day bands numbered 0 to 3; Early, at 0, is the default.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.FilterTypes
{
    public enum TimeFilterType
    {
        Early = 0,
        Morning = 1,
        Afternoon = 2,
        Evening = 3
    }
}
