namespace ValdaDor.Mobile.Services.Models.Enums.StatusTypes
{
    /// <summary>
    /// Represents the different states of a cart throughout its lifecycle.
    /// </summary>
    /// <remarks>The <see cref="CartStatusType"/> enum is typically used to indicate the current status of
    /// a cart, such as whether it is open, rejected, cancelled, or approved. Each value corresponds to a specific
    /// state in the cart's lifecycle, enabling clear communication and handling of cart-related processes within the
    /// application.</remarks>
    public enum CartStatusType : short
    {
        /// <summary>
        /// Zero doubles as the default value, so a cart with no status set reads as Unknown rather
        /// than as a real state.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Values are sparse and fixed, and the underlying type is short, so any new code must stay
        /// within the short range and not reuse an existing number.
        /// </summary>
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
        Reimbursed = 170
    }
}
