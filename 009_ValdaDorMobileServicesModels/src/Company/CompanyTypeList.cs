/*
 * Lists a company by its id and name together with its type id.
 */
namespace ValdaDor.Mobile.Services.Models.Company
{
    public class CompanyTypeList
    {
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public int TypeId { get; set; }
    }
}
