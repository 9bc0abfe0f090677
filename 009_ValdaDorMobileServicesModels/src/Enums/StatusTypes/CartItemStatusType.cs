namespace ValdaDor.Mobile.Services.Models.Enums.StatusTypes;

/// <summary>
/// Represents the different status types that can be associated with a cart item.
/// </summary>
/// <remarks>The <see cref="CartItemStatusType"/> enum defines the possible states of a cart item, such as 
/// whether it has been created, modified, cancelled, approved, or rejected. Each enum option corresponds to a specific
/// status, which can be used to track the lifecycle of a cart item and determine its current state.</remarks>
public enum CartItemStatusType : short
{
    /// <summary>
    /// Zero is the default for a short-backed enum, so an item whose status was never set or not
    /// recognised reads as Unknown.
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// The numbers are not consecutive, so each value must be kept as is; renumbering would change
    /// what a stored or received code means.
    /// </summary>
    Failed = 40,
    ItemCreated = 41,
    FailedItemRemoved = 45,
    ItemCancelled = 51,
    ItemOpen = 52,
    ItemApproved = 53,
    Rejected = 54,
    ItemCancellationError = 56,
    PaymentAuthorisationFailed = 60,
    ItemModified = 63,
    WaitingForConsultant = 77,
    WaitingQuoteAcceptance = 84,
    QuoteRejected = 86,
    ItemExpired = 98,
    OpenCartItem = 164,
    ItemCancelledOffline = 199,
    FinanceRejected = 217,
    RejectedBySupplier = 220
}
