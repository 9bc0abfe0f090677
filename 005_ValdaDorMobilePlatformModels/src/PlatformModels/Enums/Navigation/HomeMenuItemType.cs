/*
 * Home menu entries grouped by tens, with BookNowWeb at 61 beside BookNow at 60; Unknown is 0.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation
{
    public enum HomeMenuItemType
    {
        Unknown = 0,
        Notifications = 1,
        TravelMenu = 20,
        MyTrips = 21,
        Approval = 30,
        Expense = 40,
        MyProfile = 50,
        BookNow = 60,
        BookNowWeb = 61
    }
}
