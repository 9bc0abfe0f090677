/*
 * Holds one loyalty membership as plain settable properties with no behaviour, pairing vendor and
 * sector ids with their text fields.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.User
{
    public class UserLoyalty
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string Type { get; set; }
        public int VendorId { get; set; }
        public string VendorCode { get; set; }
        public string VendorName { get; set; }
        public int SectorTypeId { get; set; }
        public string SectorName { get; set; }
        /// <summary>
        /// Nullable, so a membership with no attachment keeps null here.
        /// </summary>
        public Guid? AttachmentGuid { get; set; }
    }
}
