/*
 * Request body for an approval list, scoped by company and user IDs.
 */
namespace ValdaDor.Mobile.Models.Old.Models.Outbound.Approvals_Trips
{
    public class ApprovalListRequestModel
    {
        public int CompanyID { get; set; }
        public int UserID { get; set; }
        public bool AllTrips { get; set; }
    }
}
