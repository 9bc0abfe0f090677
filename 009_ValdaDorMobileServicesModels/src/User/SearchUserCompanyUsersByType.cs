/*
 * A user id paired with the text to search for.
 */
namespace ValdaDor.Mobile.Services.Models.User
{
    public class SearchUserCompanyUsersByType
    {
        public int UserId { get; set; }
        public string SearchValue { get; set; }
    }
}
