/*
 * Gathers flags and approval data that shape how a travel booking is submitted. These are plain
 * auto-properties with no change notification.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Booking
{
    public class TravelBookingOptions
    {
        public bool TestBooking { get; set; } = false;

        public bool ValidateOnly { get; set; } = false;

        public bool QueueToConsultant { get; set; }

        public bool QueueBooking { get; set; }

        /// <summary>
        /// QueueStatusId is nullable, so null means no status id was given. It is distinct from any
        /// real id, including 0.
        /// </summary>
        public int? QueueStatusId { get; set; }

        public bool IsConsultantBooking { get; set; }

        public bool HasOfflineSectors { get; set; }

        public string ApprovalComments { get; set; }

        /// <summary>
        /// ApprovalFlows starts as an empty list rather than null, so callers can add flows without
        /// creating it first.
        /// </summary>
        public List<FlowType> ApprovalFlows { get; set; } = new List<FlowType>();
    }
}
