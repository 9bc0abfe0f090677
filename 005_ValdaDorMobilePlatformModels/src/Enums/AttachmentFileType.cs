/*
 * NotAttachment is zero, so an unset value reads as not an attachment.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum AttachmentFileType
    {
        NotAttachment   = 0,
        Image           = 1,
        Pdf             = 2,
        Document        = 3
    }
}   
