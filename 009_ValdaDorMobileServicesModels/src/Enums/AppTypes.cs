/*
 * Kind of calling application, stored as a byte, with values stepping by five.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum AppTypes : byte
    {
        None = 0,
        WebApp = 5,
        MobileApp = 10,
        Integrations = 15
    }
}
