/*
 * A loyalty programme type, linked to a sector type and a vendor by their ids, names and vendor
 * code.
 */
namespace ValdaDor.Mobile.Services.Models.Master
{
    public class MasterLoyaltyType
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public int SectorTypeId { get; set; }
        public string SectorTypeName { get; set; }
        public int VendorId { get; set; }
        public string VendorName { get; set; }
        public string VendorCode { get; set; }
    }
}
