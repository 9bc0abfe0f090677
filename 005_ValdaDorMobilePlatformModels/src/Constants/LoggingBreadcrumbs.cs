/*
 * Defines the text recorded as logging breadcrumbs when the app moves between pages, opens pickers
 * and dialogs, taps action buttons or returns to a previous page. The values are readable labels
 * rather than codes, grouped by app area. Back-navigation labels share the prefix "Navigating To
 * Previous Page - " followed by the reason for leaving, so a trail shows both that the user went
 * back and why. Changing a value changes only the recorded text, not any behaviour of the code
 * that uses it.
 */
using Newtonsoft.Json.Bson;
using System;
using System.Collections.Generic;

namespace ValdaDor.Mobile.Platform.Models.Constants
{
    /// <summary>
    /// Static and const-only, like the analytics event names, but these values contain spaces and
    /// punctuation meant for people reading a log trail, not for splitting into parts.
    /// </summary>
    public static class LoggingBreadcrumbs
    {
        #region Auth Page Navigation

        /// <summary>
        /// Auth labels mark the first pages in a session: app entry, login, a forced password reset
        /// and site messages.
        /// </summary>
        public const string AppEntryNavigation =                            "App Entry";
        public const string LoginNavigation =                               "Login";
        public const string LoginForcePasswordNavigation =                  "Login - Force Password Reset";
        public const string SiteMessageNavigation =                         "Site Messages";

        #endregion

        #region Platform Logging Breadcrumbs

        /// <summary>
        /// Platform labels cover app-wide navigation, the update-required page and the shared
        /// value, grouped value and calendar pickers.
        /// </summary>
        public const string AppMenuNavigation =                             "App Menu - Home Navigation";
        public const string AppUpdateNavigation =                           "Requires App Update";
        /// <summary>
        /// Unlike the other labels, this one ends in a space, so a page name can be appended;
        /// appending "Login" gives "Navigating To Login".
        /// </summary>
        public const string GeneralNavigation =                             "Navigating To ";
        public const string ValuePickerNavigation =                         "Value Picker";
        public const string GroupedValuePickerNavigation =                  "Grouped Value Picker";
        public const string CalendarPickerNavigation =                      "Calendar Picker";

        #endregion
        
        #region General Navigation

        // Navigation Constants
        public const string ForgotPasswordNavigation =                      "Forgot Password";
        /// <summary>
        /// Labels for pages reached from the login flow: registration, the Otp screen, password
        /// reset and a required re-login.
        /// </summary>
        public const string RegisterNavigation =                            "Register";
        public const string OtpScreenNavigation =                           "Otp Screen";
        public const string ResetPasswordNavigation =                       "Reset Password";
        public const string ReLoginRequiredNavigation =                     "Re-login Required";
        
        #endregion
        
        #region Back Navigation

        /// <summary>
        /// Back-navigation labels record why a page closed itself. They cover missing input (no
        /// navigation parameters, messages, picker type or editable receipt), a failed SSO
        /// re-authentication, and successful outcomes such as a submit, a password reset request or
        /// an edited receipt.
        /// </summary>
        public const string NoNavigationParametersBackNavigation =          "Navigating To Previous Page - No Navigation Parameters Found";
        public const string SsoReAuthenticationExceptionBackNavigation =    "Navigating To Previous Page - SSO App Re-authentication Failed";
        public const string NoMessagesBackNavigation =                      "Navigating To Previous Page - No Messages Found";
        public const string RequestPasswordResetSuccessBackNavigation =     "Navigating To Previous Page - Successfully Requested Password Reset";
        public const string SubmitSuccessBackNavigation =                   "Navigating To Previous Page - Successful Submit";
        public const string ReLoginRequiredBackNavigation =                 "Navigating To Previous Page - Re-login Required";
        public const string NoPickerTypeSelectedBackNavigation =            "Navigating To Previous Page - No Picker Type Selected";
        public const string SelectedCalendarResultBackNavigation =          "Navigating To Previous Page - Selected Calendar Result";
        public const string NoEditableReceiptBackNavigation =               "Navigating To Previous Page - No Editable Receipt Found";
        public const string ReceiptEditedBackNavigation =                   "Navigating To Previous Page - Receipt Successfully Edited";
        public const string TravelAttachmentEditedBackNavigation =          "Navigating To Previous Page - Travel Attachment Successfully Edited";
        /// <summary>
        /// This label and the calendar result label mark a return from a picker with a selection
        /// made, unlike the no-picker-type label, which marks a return with none.
        /// </summary>
        public const string ValuePickerSelectedBackNavigation =             "Navigating To Previous Page - Selected Value";
        public const string SuccessStatusBackNavigation =                   "Navigating To Previous Page - Success Status";

        #endregion
        
        #region Action Buttons 
        
        /// <summary>
        /// Action-button labels name the button pressed rather than the page reached, so they read
        /// as taps in the trail.
        /// </summary>
        public const string BookNowActionButton  =                          "Book Now Action Button";
        public const string AddReceiptActionButton  =                       "Add Receipt Action Button";
        public const string NewClaimActionButton=                           "New Claim Action Button";
        
        #endregion
        
        #region Dashboard

        /// <summary>
        /// Dashboard labels name the pages grouped under the dashboard, plus two entries that are
        /// not pages: a sync action and a confirmation dialog.
        /// </summary>
        public const string NotificationsNavigation =                       "Notifications";
        public const string ApprovalsNavigation =                           "Approval";
        public const string ProfileMenuNavigation =                         "Profile Menu";
        public const string TravelMenuNavigation =                          "Travel Menu";
        public const string BookNowNavigation =                             "Book Now";
        /// <summary>
        /// Book Now has separate native and web-version labels, so the trail shows which booking
        /// entry was used.
        /// </summary>
        public const string BookNowWebNavigation =                          "Book Now - Web Version";
        public const string ExpenseMenuNavigation =                         "Expense Menu";
        public const string DashboardSyncAction =                           "Sync Dashboard";
        public const string PushNotificationConfirmationDialogNavigation =  "Push Notification Confirmation Dialog";
        
        #endregion

        #region Travel

        /// <summary>
        /// Travel labels cover seat booking, vouchers, boarding passes, trip lists and itineraries,
        /// transfer updates, and opening the destination in an external map.
        /// </summary>
        public const string BookSeatNavigation =                            "Book Seat";
        public const string OpenDestinationMapExternalNavigation =          "Open Destination External Map";
        public const string OpenTripVoucherNavigation =                     "Open Trip Voucher";
        public const string BoardingPassNavigation =                        "Boarding Pass Navigation";
        public const string MyTripsNavigation =                             "My Trips";
        public const string TripItineraryNavigation =                       "Trip Itinerary";
        public const string TransferUpdateNavigation =                      "Transfer Update";
        public const string TransferUpdateListNavigation =                  "Transfer Update List";
        
        #endregion

        #region Travel Booking

        /// <summary>
        /// Travel booking labels name the pages and dialogs of a booking: type selection, flight
        /// search, ticket, fare and flight selection, checkout, and the success, missed-savings and
        /// fare-rules dialogs.
        /// </summary>
        public const string BookTravelNavigation =                          "Book Travel";
        /// <summary>
        /// Rewards booking mirrors Book Now, with its own native and web-version labels.
        /// </summary>
        public const string RewardsBookNowNavigation =                      "Rewards Book Now";
        public const string RewardsBookNowWebNavigation =                   "Rewards Book Now - Web Version";
        public const string CheckoutTravelNavigation =                      "Checkout Travel";
        public const string TicketOptionSelectionNavigation =               "Ticket Option Selection";
        public const string FlightSelectionOverviewNavigation =             "Flight Selection Overview";
        public const string FareSelectionNavigation =                       "Fare Selection";
        public const string TravelTypeSelectorNavigation =                  "Travel Type Selector";
        public const string SearchFlightsNavigation =                       "Search Flights";
        public const string WebPageManagerNavigation =                      "Web Page Manager";
        public const string BookingSuccessDialogNavigation =                "Booking Success Dialog";
        public const string MissedSavingsBookingSuccessDialogNavigation =   "Missed Savings Dialog";
        public const string FareRulesDialogNavigation =                     "Fare Rules Dialog";

        #endregion

        #region Back Navigation - Booking

        /// <summary>
        /// Booking back-navigation labels record returns caused by failures, such as ticket
        /// selection errors, the server being offline, an expired session or failed fetches, plus
        /// one for a successful submission.
        /// </summary>
        public const string UnableToSelectSelectTicketBackNavigation =      "Navigating To Previous Page - Unable To Select Select Ticket";
        public const string UnableToSelectSelectTicketSearchOptionBackNavigation =          "Navigating To Previous Page - Unable To Select Ticket Search Option";
        public const string SuccessfulTravelBookingSubmittedBackNavigation =                "Navigating To Previous Page - Successful Travel Booking Submitted";
        public const string ServerOfflineBackNavigation =                   "Navigating To Previous Page - Server Offline";
        public const string FetchLoggedInUserFailedBackNavigation =         "Navigating To Previous Page - Failed To Fetch Logged-in User";
        public const string FetchBookingRulesBackNavigation =               "Navigating To Previous Page - Failed To Fetch Booking Rules";
        public const string SearchTravellersFailedBackNavigation =          "Navigating To Previous Page - Failed To Search For Travellers";
        public const string SessionExpiredBackNavigation =                  "Navigating To Previous Page - Session Expired";

        #endregion

        #region Expense

        /// <summary>
        /// Expense labels name the claim and receipt pages, including the image editor and the
        /// claim-type selector.
        /// </summary>
        public const string ClaimDetailOverviewNavigation =                 "Claim Detail Overview";
        public const string NewExpenseClaimNavigation =                     "New Expense Claim";
        public const string ExpenseClaimNavigation =                        "Expense Claim";
        public const string SubmitForApprovalNavigation =                   "Submit For Approval";
        public const string ApprovalWebNavigation =                         "Approval Web";
        public const string ExpenseMenuListNavigation =                     "Expense Menu List";
        public const string ReceiptDetailNavigation =                       "Receipt Detail";
        public const string ImageEditorNavigation =                         "Image Editor";
        public const string MyReceiptsListNavigation =                      "My Receipts List";
        public const string ClaimTypeSelectorNavigation =                   "Claim Type Selector";
        
        #endregion

        #region Back Navigation - Expense

        /// <summary>
        /// Expense back-navigation labels cover a missing summary item, a missing cart Id or
        /// reference, a new claim, and a claim that was saved or deleted.
        /// </summary>
        public const string NoSummaryItemBackNavigation =                   "Navigating To Previous Page - No Summary Item Found";
        public const string IsNewClaimBackNavigation =                      "Navigating To Previous Page - Is New Claim";
        public const string ClaimSavedBackNavigation =                      "Navigating To Previous Page - Saved Claim";
        public const string ClaimDeletedBackNavigation =                    "Navigating To Previous Page - Deleted Claim";
        public const string UnableToFetchCartIdOrReferenceBackNavigation =  "Navigating To Previous Page - Unable To Fetch Cart Id Or Reference";

        #endregion

        #region General

        /// <summary>
        /// General labels cover the company profile and user feedback pages; three of the four are
        /// back-navigation labels, even though they sit outside the back-navigation groups.
        /// </summary>
        public const string FetchCompanyProfileFailedBackNavigation     = "Navigating To Previous Page - Unable To Fetch Company Profile";
        public const string UserFeedbackRequestBackNavigation           = "Navigating To Previous Page - User Feedback Request";
        public const string FetchFeedbackFailedBackNavigation           = "Navigating To Previous Page - Unable To Fetch Feedback";
        public const string UserFeedbackNavigation                      = "User Feedback";

        #endregion

        #region Notifications

        /// <summary>
        /// This is the only label in the Notifications group; the plain notifications label sits in
        /// the dashboard group.
        /// </summary>
        public const string NotificationDetailList =                        "Notification Detail List";

        #endregion


        #region Back Navigation Notifications

        /// <summary>
        /// Marking all notifications as read has separate back-navigation labels for failure and
        /// success, so the trail shows which one happened.
        /// </summary>
        public const string MarkAllReadFailBackNavigation =                 "Navigating To Previous Page - Failed To Mark All As Read";
        public const string MarkAllReadSuccessBackNavigation =              "Navigating To Previous Page - Successfully Marked All As Read";

        #endregion
        
        #region Profile

        /// <summary>
        /// Profile labels name the detail page for each profile item; the first entry is a
        /// back-navigation label for a saved out-of-office setting, placed here rather than in the
        /// back-navigation group.
        /// </summary>
        public const string SuccessfullySavedOutOfOfficeBackNavigation      = "Navigating To Previous Page - Successfully Saved Out Of Office";
        public const string SelectedAddressNavigation                       = "Selected Address";
        public const string AddressDetailNavigation                         = "Address Detail";
        public const string CarDetailNavigation                             = "Car Detail";
        public const string CreditCardDetailNavigation                      = "Credit Card Detail";
        public const string DocumentDetailNavigation                        = "Document Detail";
        public const string LoyaltyDetailNavigation                         = "Loyalty Detail";
        public const string CreateSignatureNavigation                       = "Create Signature";
        
        #endregion
        
        #region Back Navigation Profile

        /// <summary>
        /// Profile back-navigation labels cover failed country and province lookups and a
        /// successful save for each profile item; most items also have a successful delete, while
        /// credit cards have a status change instead.
        /// </summary>
        public const string GetCountriesFailedBackNavigation                = "Navigating To Previous Page - Failed To Get Countries";
        public const string GetProvincesFailedBackNavigation                = "Navigating To Previous Page - Failed To Get Provinces";
        public const string SaveAddressBackNavigation                       = "Navigating To Previous Page - Successfully Saved Address";
        public const string DeleteAddressBackNavigation                     = "Navigating To Previous Page - Successfully Deleted Address";
        public const string SaveCarBackNavigation                           = "Navigating To Previous Page - Successfully Saved Car";
        public const string DeleteCarBackNavigation                         = "Navigating To Previous Page - Successfully Deleted Car";
        public const string SaveCreditCardBackNavigation                    = "Navigating To Previous Page - Successfully Saved Credit Card";
        public const string ChangedCreditCardStatusBackNavigation           = "Navigating To Previous Page - Successfully Changed Credit Card Status";
        public const string SaveDocumentBackNavigation                      = "Navigating To Previous Page - Successfully Saved Document";
        public const string DeleteDocumentBackNavigation                    = "Navigating To Previous Page - Successfully Deleted Document";
        public const string SaveLoyaltyBackNavigation                       = "Navigating To Previous Page - Successfully Saved Loyalty";
        public const string DeleteLoyaltyBackNavigation                     = "Navigating To Previous Page - Successfully Deleted Loyalty";
        public const string SaveProfileBackNavigation                       = "Navigating To Previous Page - Successfully Saved Profile";
        public const string SaveSignatureBackNavigation                     = "Navigating To Previous Page - Successfully Saved Signature";

        #endregion
    }
}
