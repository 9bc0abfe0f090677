/*
 * Plain data holder for a user's personal, contact and employment profile, with no change
 * notification. Strings default to empty and ids to -1.
 */
using System;
using Prism.Commands;
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile
{
    public class UserProfile
    {
        public int UserId { get; set; } = -1;
        public string Firstname { get; set; } = "";
        public string Surname { get; set; } = "";
        public string Title { get; set; } = "";
        public string NickName { get; set; } = "";
        /// <summary>
        /// Gender starts as 'M' rather than an empty char, so an unfilled profile already reads as
        /// 'M'.
        /// </summary>
        public char Gender { get; set; } = 'M';
        private DateTime? _dateOfBirth = null;
        /// <summary>
        /// Uses an explicit backing field but behaves like an auto-property: no checks, and null is
        /// allowed.
        /// </summary>
        public DateTime? DateOfBirth { get => _dateOfBirth; set => _dateOfBirth = value; }
        public string IdNumber { get; set; } = "";
        public string Email { get; set; } = "";
        public string EmailCc { get; set; } = "";
        public string MobileCountryCode { get; set; } = "";
        public string MobileDialCode { get; set; } = "";
        public string MobileTel { get; set; } = "";
        public string MobileNo { get; set; } = "";
        public string WorkCountryCode { get; set; } = "";
        public string WorkDialCode { get; set; } = "";
        public string WorkTel { get; set; } = "";
        public string WorkNo { get; set; } = "";
        public string EmployeeNumber { get; set; } = "";
        public bool IsSaCitizen { get; set; } = false;
        public bool IsActive { get; set; } = false;
        private decimal _approvalLimit = 0;
        /// <summary>
        /// ApprovalLimit starts at 0 and accepts any decimal, negative included, with no check.
        /// </summary>
        public decimal ApprovalLimit { get => _approvalLimit; set => _approvalLimit = value; }
        public bool SendSms { get; set; } = false;
        /// <summary>
        /// Nullable yet initialised to -1, so it can hold both -1 and null; a check for null alone
        /// misses a new instance's -1.
        /// </summary>
        public int? PolicyGroupId { get; set; } = -1;
        public string PolicyGroupName { get; set; } = "";
        public string CountryCode { get; set; } = "";
        public string CountryName { get; set; } = "";
        public bool IsVerified { get; set; } = false;
        public string Code { get; set; } = "";
    }
}
