/*
 * Cart states as sparse short codes; the low numbers carry Travel-suffixed names and 131 upward
 * carry plain ones, so OpenTravel (1) and Open (131) are different members.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.StatusTypes
{
    public enum CartStatusType : short
    {
        /// <summary>
        /// Unknown is 0, so a cart status left unset reads as Unknown.
        /// </summary>
        Unknown = 0,
        OpenTravel = 1,
        RejectedTravel = 3,
        ApprovalTravel = 4,
        Cancelled = 5,
        Error = 6,
        ApprovedWaitingDocuments = 31,
        TripReadyTravel = 34,
        Expired = 39,
        FailedBooking = 42,
        FailedItems = 50,
        Open = 131,
        Approval = 132,
        Rejected = 133,
        NotVerified = 134,
        Verified = 135,
        Current = 136,
        PaymentPending = 139,
        /// <summary>
        /// An approved claim; shares 157 with StatusType.ClaimItemApproved.
        /// </summary>
        Approved = 157,
        Reimbursed = 170
    }
}
