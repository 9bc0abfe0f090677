/*
 * Flat user row with identity and contact fields and a SearchValue string, kept as plain settable
 * properties with no behaviour.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.User
{
    public class UserSearchView
    {
        public int Id { get; set; }
        /// <summary>
        /// Status is a bare int kept beside the separate IsActive flag.
        /// </summary>
        public int Status { get; set; }
        public bool IsActive { get; set; }
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public bool SaCitizen { get; set; }
        public string IdNumber { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string EmployeeNo { get; set; }
        public string SearchValue { get; set; }
    }
}
