/*
 * Lists app link destinations with explicit numbers, so the values stay the same if members are
 * reordered or inserted.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum AppLinkType
    {
        /// <summary>
        /// The only negative value, set apart from the numbered destinations; Unknown, not WebUrl,
        /// is the enum's default of zero.
        /// </summary>
        WebUrl                          = -10,
        Unknown                         = 0,
        /// <summary>
        /// Destinations run from 1 to 29 without gaps and are grouped by app area.
        /// </summary>
        ViewNotifications               = 1,
        MyProfile                       = 2,
        OutOfOffice                     = 3,
        CompanyProfile                  = 4,
        MyProfileContact                = 5,
        MyProfileSignature              = 6,
        MyProfileAddress                = 7,
        MyProfileCards                  = 8,
        MyProfileTravelPreferences      = 9,
        MyProfileLoyalties              = 10,
        MyProfileCars                   = 11,
        MyProfileDocuments              = 12,
        MyProfileVisa                   = 13,
        MyProfilePassport               = 14,
        MyProfileLicenses               = 15,
        MyProfileVaccinations           = 16,
        ApprovalView                    = 17,
        ValdaDorinerary                 = 18,
        ValdaDorineraryTransferUpdate   = 19,
        ValdaDorineraryDocumentView     = 20,
        TravelBookingNew                = 21,
        TravelBookingComplete           = 22,
        ExpenseReceipts                 = 23,
        ExpenseReceiptsAdd              = 24,
        ExpenseClaimView                = 25,
        ExpenseClaimItemView            = 26,
        ExpenseClaimAdd                 = 27,
        GeneralContact                  = 28,
        GeneralFeedback                 = 29,
        
        /// <summary>
        /// Placed at 1000, well above the destinations, which leaves room for new destinations
        /// below it.
        /// </summary>
        CenterActionButton              = 1000
    }
}
