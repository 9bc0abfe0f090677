/*
 * Extends User with job title, email, employee number and mobile number, the same contact fields
 * Traveller carries.
 */
namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class UserExtraDetail : User
    {
        public string JobTitle { get; set; }

        public string EmailAddress { get; set; }

        public string EmployeeNumber { get; set; }

        public string MobileNumber { get; set; }
    }
}
