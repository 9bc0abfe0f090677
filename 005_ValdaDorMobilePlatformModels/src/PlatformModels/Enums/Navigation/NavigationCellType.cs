/*
 * Navigation cell style: Normal (0) by default, otherwise Logout (1).
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation
{
    public enum NavigationCellType
    {
        Normal = 0,
        Logout = 1
    }
}
