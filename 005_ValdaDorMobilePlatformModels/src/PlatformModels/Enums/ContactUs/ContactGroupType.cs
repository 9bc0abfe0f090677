/*
 * Contact groups numbered 0 to 3; Ecc, at 0, is the default.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.ContactUs
{
    public enum ContactGroupType
    {
        Ecc = 0,
        Tmc = 1,
        SuperUser = 2,
        General = 3
    }
}
