/*
 * Plain data holder linking a user to a company, with business unit, cost center, job and
 * delegation details, and no change notification.
 */
using System;
using Prism.Commands;
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile
{
    public class UserProfileCompany
    {
        public int UserCompanyId { get; set; } = -1;
        public int UserId { get; set; } = -1;
        public int CompanyId { get; set; } = -1;
        public string CompanyName { get; set; } = "";
        public bool IsActive { get; set; } = false;
        /// <summary>
        /// BUnitId and CostCenterId start null, whereas BookerUserId, AlternateUserId,
        /// DelegateUserId and EmployeeGroupId are nullable but start at -1, so a test for an unset
        /// id must treat the two groups differently.
        /// </summary>
        private int? _bUnitId = null;
        public int? BUnitId { get => _bUnitId; set => _bUnitId = value; }
        public string BUnitName { get; set; } = "";
        private int? _costCenterId = null;
        public int? CostCenterId { get => _costCenterId; set => _costCenterId = value; }
        public string CostCenterName { get; set; } = "";
        public string TravelType { get; set; } = "";
        public string JobTitle { get; set; } = "";
        public string EmployeeNumber { get; set; } = "";
        public int? BookerUserId { get; set; } = -1;
        public int? AlternateUserId { get; set; } = -1;
        public int? DelegateUserId { get; set; } = -1;
        /// <summary>
        /// Delegation dates and DelegationOn are stored independently; nothing here requires the
        /// start to precede the end or ties DelegationOn to the dates.
        /// </summary>
        private DateTime? _delegationStartDate = null;
        public DateTime? DelegationStartDate { get => _delegationStartDate; set => _delegationStartDate = value; }
        private DateTime? _delegationEndDate = null;
        public DateTime? DelegationEndDate { get => _delegationEndDate; set => _delegationEndDate = value; }
        private bool? _delegationOn = null;
        public bool? DelegationOn { get => _delegationOn; set => _delegationOn = value; }
        public int? EmployeeGroupId { get; set; } = -1;
    }
}
