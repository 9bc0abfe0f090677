/*
 * A supplier by company id, code and name; the base of CarVendor.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Shared
{
    public class Vendor
    {
        public int CompanyId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
