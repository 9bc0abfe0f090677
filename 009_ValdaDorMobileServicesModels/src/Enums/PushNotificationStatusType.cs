/*
 * Push send states, using codes 117 to 120 rather than starting at zero.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum PushNotificationStatusType
    {
        WaitingForSend = 117,
        BusySending = 118,
        SendSuccess = 119,
        SendFailed = 120
    }
}
