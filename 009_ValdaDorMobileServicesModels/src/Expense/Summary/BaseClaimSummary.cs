using System;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Services.Models.Expense.Summary
{
    /// <summary>
    /// Fields shared by expense and forex claim summaries; CartId and CartGuid both identify the
    /// same underlying cart.
    /// </summary>
    public class BaseClaimSummary
    {

        /// <summary>
        /// Cart Id
        /// </summary>
        public int CartId { get; set; }

        /// <summary>
        /// Cart Guid
        /// </summary>
        public Guid CartGuid { get; set; }

        /// <summary>
        /// Claim reference
        /// </summary>
        public string Reference { get; set; }

        /// <summary>
        /// Claim name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Claim currency
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Claim user
        /// </summary>
        public User User { get; set; }

        /// <summary>
        /// Date of last expense added to the claim
        /// </summary>
        public DateTime LastExpenseDate { get; set; }

        /// <summary>
        /// Current status of the claim
        /// </summary
        public Status<CartStatusType> Status { get; set; }

        /// <summary>
        /// Claim can have a split between Local & International Sectors
        /// </summary>
        public bool HasTravelSectors { get; set; }
    }
}
