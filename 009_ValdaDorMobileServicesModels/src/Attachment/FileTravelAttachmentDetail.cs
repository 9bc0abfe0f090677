/*
 * Attachment tied to a travel cart item. It records the item number and sector, whether it may be
 * deleted, and whether it is a travel or finance attachment.
 */
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Services.Models.Attachment
{
    public class FileTravelAttachmentDetail : FileAttachmentDetail
    {
        public int ItemNumber { get; set; }

        public Sector Sector { get; set; }

        public bool CanDelete { get; set; }

        public TravelAttachmentCategoryType CategoryType { get; set; }
    }
}
