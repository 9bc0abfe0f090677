/*
 * Main menu entries spaced by tens, with LoginAs at 900, Logout at 1000 and the action buttons
 * from 2000 up; Unknown is 0.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation
{
    public enum MainMenuItemType
    {
        Unknown = 0,
        Home = 1,
        MyProfile = 10,
        Travel = 20,
        Approval = 21,
        Expense = 30,
        Notifications = 40,
        ContactUs = 50,
        OutOfOffice = 60,
        UserFeedback = 70,
        AppMenu = 80,
        LoginAs = 900,
        Logout = 1000,
        /// <summary>
        /// Every action button sits in the 2000 block, so a value of 2000 or more marks one.
        /// </summary>
        CenterActionButton = 2000,
        BookNowActionButton = 2001,
        AddReceiptActionButton = 2002,
        NewClaimActionButton = 2003
    }
}
