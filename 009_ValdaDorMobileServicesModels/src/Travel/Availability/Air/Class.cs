/*
 * Booking class data: codes, cabin, baggage allowance, policy status, and a ClassRules block of
 * yes/no flags, most of them paired with explanatory text. FareLink and FlightLink refer to a
 * class through ClassId, an int of the same kind as Id here.
 */
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class Class
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string FareBasisCode { get; set; }
        public string Description { get; set; }
        public Cabin Cabin { get; set; }
        public Bag BagAllowance { get; set; }
        public string BranchCode { get; set; }
        /// <summary>
        /// InPolicy and OutOfPolicyReason are independent fields, and nothing here clears the
        /// reason when InPolicy is true.
        /// </summary>
        public bool InPolicy { get; set; }
        public string ShortDescription { get; set; }
        public ClassRules Rules { get; set; }
        public string OutOfPolicyReason { get; set; }
    }

    public class ClassRules
    {
        /// <summary>
        /// Stored next to the other flags; setting NoRules does not change any of them.
        /// </summary>
        public bool NoRules { get; set; }
        public bool RefundAllowed { get; set; }
        public string RefundText { get; set; }
        public bool RevalidationAllowed { get; set; }
        public string RevalidationText { get; set; }
        public bool CancellationAllowed { get; set; }
        public string CancellationText { get; set; }
        public bool ChangeItineraryAllowed { get; set; }
        /// <summary>
        /// Unlike its neighbours, ChangeItineraryAllowed has no matching text field.
        /// </summary>
        public bool CancelPenaltyFeeApply { get; set; }
        public string CancelPenaltyFeeText { get; set; }
        public bool ChangePenaltyFeeApply { get; set; }
        public string ChangePenaltyFeeText { get; set; }
    }
}
