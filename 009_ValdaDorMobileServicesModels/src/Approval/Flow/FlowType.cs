/*
 * A simple flow type entry that pairs a numeric Id with a text value.
 */
namespace ValdaDor.Mobile.Services.Models.Approval.Flow
{
    public class FlowType
    {
		public int Id { get; set; }
        public string Value { get; set; }
    }
}
