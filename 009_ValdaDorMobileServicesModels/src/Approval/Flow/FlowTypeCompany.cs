/*
 * Company-level flow type setting with a name and active and mandatory flags.
 */
namespace ValdaDor.Mobile.Services.Models.Approval.Flow
{
    public class FlowTypeCompany
    {
		public int Id { get; set; }
		public string FlowTypeName { get; set; }
		public bool IsActive { get; set; }
		public bool IsMandatory { get; set; }
	}
}
