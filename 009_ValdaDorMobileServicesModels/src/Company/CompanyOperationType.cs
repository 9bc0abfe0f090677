/*
 * Separate flags marking whether a company does travel, expense or procurement work.
 */
namespace ValdaDor.Mobile.Services.Models.Company
{
    public class CompanyOperationType
    {
        public bool IsTravel { get; set;  }
        public bool IsExpense { get; set; }
        public bool IsProcurement { get; set; }
    }
}
