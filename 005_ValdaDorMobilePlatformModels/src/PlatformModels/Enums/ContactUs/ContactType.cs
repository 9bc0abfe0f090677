/*
 * Contact channel: Phone (0) by default, otherwise Email (1).
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.ContactUs
{
    public enum ContactType
    {
        Phone = 0,
        Email = 1
    }
}
