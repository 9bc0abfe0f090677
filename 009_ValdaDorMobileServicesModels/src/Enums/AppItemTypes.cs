/*
 * Holds the app item type name string used for menu items.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public static class AppItemTypes
    {
        public static string Menu = "Menu";
    }
}
