/*
 * Links a user to a company as plain settable properties, with optional BUnit, cost center and
 * related user ids that stay null when unset.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.User
{
    public class UserProfileCompany
    {
        public int UserCompanyId { get; set; }
        public int UserId { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public bool IsActive { get; set; }
        public int? BUnitId { get; set; }
        public string BUnitName { get; set; }
        public int? CostCenterId { get; set; }
        public string CostCenterName { get; set; }
        public string TravelType { get; set; }
        public string JobTitle { get; set; }
        public string EmployeeNumber { get; set; }
        public int? BookerUserId { get; set; }
        public int? AlternateUserId { get; set; }
        public int? DelegateUserId { get; set; }
        /// <summary>
        /// The delegation window is two nullable dates held apart from the DelegationOn flag, and
        /// nothing here ties the flag to the dates.
        /// </summary>
        public DateTime? DelegationStartDate { get; set; }
        public DateTime? DelegationEndDate { get; set; }
        public bool DelegationOn { get; set; }
        public int? EmployeeGroupId { get; set; }
    }
}
