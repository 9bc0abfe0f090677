/*
 * Holds fixed relative request paths, each of the form area/action. Because they are const, the
 * compiler copies their values into every place that uses them.
 */
namespace ValdaDor.Mobile.Services.Models.Settings;

public static class Constants
{
    public const string AuthUrl = "Login/token";
    public const string UserFeedbackUpd = "UserProfile/UserRating_Ins";
    public const string ApprovalLst = "Approval/Approval_Lst";
    public const string FeedbackSel = "Feedback/Feedback_Sel";
    public const string FeedbackUpd = "Feedback/Feedback_Upd";
    public const string CheckSyncStatus = "Dashboard/Synchronisation_Lst";
    public const string GetDashboardSelUrl = "Dashboard/Dashboard_Sel";
}
