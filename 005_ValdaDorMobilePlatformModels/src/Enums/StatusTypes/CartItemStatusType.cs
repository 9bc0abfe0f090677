/*
 * Cart item states as sparse short codes from 0 to 220; only the listed numbers are named, so
 * casting any other value gives an unnamed member.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.StatusTypes
{

    public enum CartItemStatusType : short
    {
        /// <summary>
        /// Unknown is 0, the default for an item status left unset.
        /// </summary>
        Unknown = 0,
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
        RejectedBySupplier = 220,
    }
}
