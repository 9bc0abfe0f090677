/*
 * One user within a flow type, with an optional maximum limit value that may be null.
 */
namespace ValdaDor.Mobile.Services.Models.Approval.Flow
{
    public class FlowTypeUser
    {
		public int UserId { get; set; }
		public string UserName { get; set; }
		public int BUnitCompanyId { get; set; }
        public decimal? MaxLimitValue { get; set; }
    }
}
