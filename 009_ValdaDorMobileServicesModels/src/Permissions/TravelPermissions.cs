/*
 * Flags for the user's travel rights: super user, cost centre management, extra business unit cost
 * allocation, request forms and quotes.
 */
namespace ValdaDor.Mobile.Services.Models.Permissions
{
    public class TravelPermissions
    {
        public bool IsSuperUser { get; set; }
        public bool CanManageCostCenters { get; set; }
        public bool ShowExtraBuCostAllocation { get; set; }
        public bool HasTravelRequestForms { get; set; }
        public bool HasTravelQuotes { get; set; }
    }
}
