/*
 * Defines the shapes used with LaunchDarkly remote configuration: a registration for flag-change
 * callbacks, payloads for a feature toggle and for server status, and the string keys under which
 * flags are looked up. None of these types has logic; they only carry values.
 */
using LaunchDarkly.Sdk.Client.Interfaces;
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration
{
    /// <summary>
    /// Pairs a flag key with an async callback that receives LaunchDarkly's FlagValueChangeEvent;
    /// the Guid gives each registration its own identity, so two handlers for the same key can be
    /// told apart. Key starts empty and Id starts as Guid.Empty until set.
    /// </summary>
    public class ConfigChangedEvent
    {
        public string Key { get; set; } = "";

        public Guid Id { get; set; }

        public Func<FlagValueChangeEvent, Task> Action { get; set; }
    }

    /// <summary>
    /// A new instance defaults to VariationType.Disabled with an empty Message.
    /// </summary>
    public class FeatureToggleConfig
    {
        public VariationType VariationType { get; set; } = VariationType.Disabled;
        public string Message { get; set; } = "";
    }

    /// <summary>
    /// Because these are const, their strings are copied into every assembly that uses them at
    /// compile time, so changing one means rebuilding those assemblies. Each string must match its
    /// flag key exactly. Constant names and strings do not always line up, for example
    /// TravelBooking maps to "book-now-toggle", so search by the string when tracing a flag.
    /// </summary>
    public class RemoteConfigurationKeys
    {
        public const string ServerStatus = "current-server-status";

        public const string MyProfileToggle = "my-profile-toggle";
        public const string MyTripsToggle = "my-trips-toggle";
        public const string ApprovalToggle = "approval-toggle";
        public const string WeExpenseToggle = "we-expense-toggle";
        public const string NotificationsToggle = "notifications-toggle";
        public const string ContactUsToggle = "contact-us-toggle";
        public const string OutOfOfficeToggle = "out-of-office-toggle";
        public const string UserFeedbackToggle = "user-feedback-toggle";
        public const string LoginAsToggle = "login-as-toggle";
        public const string LogoutToggle = "logout-toggle";

        public const string TravelBooking = "book-now-toggle";
        public const string BookRewardsTravel = "book-rewards-travel-toggle";
        public const string HomeMenuOldTripManager = "old-trip-manager-toggle";

        public const string TravelMenuEnabled = "manager-menu-toggle";

        public const string SearchMultiCity = "search-multi-city";

        public const string PersonalDetailsToggle = "personal-details-toggle";
        public const string CompanyProfileDetailsToggle = "company-profile-details-toggle";
        public const string ContactDetailsToggle = "contact-details-toggle";
        public const string SignatureToggle = "signature-toggle";
        public const string AddressesToggle = "addresses-toggle";
        public const string CreditCardsToggle = "credit-cards-toggle";
        public const string TravelPreferencesToggle = "travel-preferences-toggle";
        public const string EmergencyAndMedicalDetailsToggle = "emergency-and-medical-details-toggle";
        public const string LoyaltiesToggle = "loyalties-toggle";
        public const string CarsToggle = "cars-toggle";
        public const string GeneralDocumentsToggle = "general-documents-toggle";
        public const string VisasToggle = "visas-toggle";
        public const string PassportsToggle = "passports-toggle";
        public const string DriversLicensesToggle = "drivers-licenses-toggle";
        public const string VaccinationsToggle = "vaccinations-toggle";

        public const string ReceiptsListToggle = "receipts-list-toggle";
        public const string NewClaimToggle = "new-claim-toggle";
        public const string SearchClaimsToggle = "search-claims-toggle";
        public const string NewGeneralExpenseClaimToggle = "new-general-expense-claim-toggle";
        public const string NewAllowanceClaimToggle = "new-allowance-claim-toggle";
        /// <summary>
        /// These two keys, like "search-multi-city", have no "-toggle" suffix, so a key built by
        /// appending that suffix would not match them.
        /// </summary>
        public const string NewDailyAdvanceClaimToggle = "new-daily-advance-claim";
        public const string NewForexAdvanceClaimToggle = "new-forex-advance-claim";
        public const string NewCreditCardReconciliationClaimToggle = "new-credit-card-reconciliation-claim-toggle";

        public const string ItineraryCommentsToggle = "itinerary-comments-toggle";
        public const string ItineraryAttachmentsToggle = "itinerary-attachments-toggle";
        public const string ItineraryItemsCommentsToggle = "itinerary-items-comments-toggle";
        public const string ItineraryItemsAttachmentsToggle = "itinerary-items-attachments-toggle";
        public const string ItineraryItemFlightBarcodeToggle = "itinerary-item-flight-barcode-toggle";
        public const string ItineraryItemFlightExtrasToggle = "itinerary-item-flight-extras-toggle";
        public const string ItineraryItemHotelMapToggle = "itinerary-item-hotel-map-toggle";
        public const string ItineraryTransferUpdateToggle = "itinerary-transfer-update-toggle";
    }

    /// <summary>
    /// Defaults to online with an empty message, so a freshly created instance reports the server
    /// as online.
    /// </summary>
    public class ServerStatusConfig
    {
        public bool IsOnline { get; set; } = true;
        public string Message { get; set; } = "";
    }
}
