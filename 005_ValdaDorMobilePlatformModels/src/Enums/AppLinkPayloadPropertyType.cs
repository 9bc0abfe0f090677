/*
 * Names the properties an app link payload can carry; PushId is zero.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum AppLinkPayloadPropertyType
    {
        PushId,
        CartId,
        CartGuid,
        CartItemNumber,
        DocumentId,
        ApprovalGuid,
        FeedbackGuid,
        TransferUpdateId
    }
}
