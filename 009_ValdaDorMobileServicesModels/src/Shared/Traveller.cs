/*
 * A full traveller profile. It adds contact details, policy group, a guest flag and an age
 * category to TravellerBase's id and names.
 */
using System;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class Traveller : TravellerBase
    {
        public TravellerAgeType AgeCategory { get; set; }

        public string EmailAddress { get; set; }

        public int PolicyGroupId { get; set; }

        public string PolicyGroupName { get; set; }

        public bool IsGuest { get; set; }

        /// <summary>
        /// This Guid is separate from the integer Id inherited from TravellerBase.
        /// </summary>
        public Guid Guid { get; set; }

        public string JobTitle { get; set; }

        public string EmployeeNumber { get; set; }

        public string MobileNumber { get; set; }
    }
}
