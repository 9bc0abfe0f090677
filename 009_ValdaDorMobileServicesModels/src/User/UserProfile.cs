/*
 * Holds a user's personal profile as plain settable properties with no behaviour: name, identity,
 * email, country, separate mobile and work phone fields, account state and policy group details.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.User
{
    public class UserProfile
    {
        public int UserId { get; set; }
        public string Title { get; set; }
        public string Firstname { get; set; }
        public string Surname { get; set; }
        public string NickName { get; set; }
        /// <summary>
        /// A single nullable character, so an unset gender stays null instead of taking the default
        /// char.
        /// </summary>
        public char? Gender { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string IdNumber { get; set; }
        public string Email { get; set; }
        public string EmailCc { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string MobileCountryCode { get; set; }
        public string MobileDialCode { get; set; }
        public string MobileTel { get; set; }
        public string MobileNo { get; set; }
        public string WorkCountryCode { get; set; }
        public string WorkDialCode { get; set; }
        public string WorkTel { get; set; }
        public string WorkNo { get; set; }
        /// <summary>
        /// SendSms and IsSaCitizen are nullable, so an unknown choice stays apart from false, while
        /// IsActive and IsVerified below read false whenever they were never set.
        /// </summary>
        public bool? SendSms { get; set; }
        public bool? IsSaCitizen { get; set; }
        public bool IsActive { get; set; }
        public bool IsVerified { get; set; }
        public decimal? ApprovalLimit { get; set; }
        public string EmployeeNumber { get; set; }
        public int? PolicyGroupId { get; set; }
        public string PolicyGroupName { get; set; }
        public string Code { get; set; }
    }
}
