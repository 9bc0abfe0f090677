/*
 * Attachment category: Travel (0) by default, otherwise Finance (1).
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum TravelAttachmentCategoryType
    {
        Travel = 0,
        Finance = 1,
    }
}
