/*
 * Switches for a travel booking: test and validate-only flags, queueing choices with an optional
 * status, consultant and offline-sector flags, approval comments and approval flow types.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Approval.Flow;

namespace ValdaDor.Mobile.Services.Models.Travel.Booking
{
    public class TravelBookingOptions
    {
        public bool TestBooking { get; set; }
        public bool ValidateOnly { get; set; }

        public bool QueueToConsultant { get; set; }
        public bool QueueBooking { get; set; }
        /// <summary>
        /// QueueStatusId is nullable, so null means no status was given, which is distinct from 0.
        /// </summary>
        public int? QueueStatusId { get; set; }

        public bool IsConsultantBooking { get; set; }

        public bool HasOfflineSectors { get; set; }

        public string ApprovalComments { get; set; }

        /// <summary>
        /// ApprovalFlows starts empty, so no selected flows reads as zero items rather than null.
        /// </summary>
        public List<FlowType> ApprovalFlows { get; set; } = new List<FlowType>();
    }
}
