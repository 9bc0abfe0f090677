/*
 * Approver search result holding an Id, first and last name, and email address.
 */
namespace ValdaDor.Mobile.Services.Models.Approval.Search
{
    public class Approver
    {
		public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
    }
}
