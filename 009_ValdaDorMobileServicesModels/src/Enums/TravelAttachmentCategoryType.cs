/*
 * Whether a travel attachment belongs to travel or finance.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum TravelAttachmentCategoryType
    {
		Travel = 0,
		Finance = 1,
    }
}
