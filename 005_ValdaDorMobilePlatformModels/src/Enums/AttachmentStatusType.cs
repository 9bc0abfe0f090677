/*
 * Byte-backed results of an attachment action; Cancelled is zero, so an unset value reads as
 * cancelled.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum  AttachmentStatusType :byte
    {
        Cancelled        = 0,
        AddDocument      = 1,
        SelectPhoto      = 2,
        TakePhoto        = 3,
        ViewAttachment   = 4,
        RemoveAttachment = 5,
        PermissionFailure= 6,
        CameraUnsupported= 7,
        OpenFileFailure  = 8,
        SelectReceipt    = 9
    }
}
