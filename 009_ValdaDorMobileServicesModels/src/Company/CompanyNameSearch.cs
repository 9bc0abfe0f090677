/*
 * Row returned by a company name search, pairing a company with its type id and type name.
 */
namespace ValdaDor.Mobile.Services.Models.Company
{
    public class CompanyNameSearch
    {
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public int TypeId { get; set; }
        public string TypeName { get; set; }
    }
}
