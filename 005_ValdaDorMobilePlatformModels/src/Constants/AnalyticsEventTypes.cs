/*
 * Defines analytics event names as string constants grouped by app area. Every value has three
 * hyphen-separated parts: an area, a subject and an action such as Save, Add, Delete or Request,
 * so recorded events can be split and grouped by area. A recorded event carries the value, not the
 * constant name. Renaming a constant therefore leaves recorded data unchanged, while editing a
 * value starts a new event name.
 */
namespace ValdaDor.Mobile.Platform.Models.Constants
{
    /// <summary>
    /// Each const value is copied into the code that uses it, so assemblies built against an older
    /// value keep that value until they are rebuilt.
    /// </summary>
    public static class AnalyticsEventTypes
    {
        #region General

        /// <summary>
        /// General events cover actions outside any one feature, such as out-of-office and feedback
        /// saves and support contact requests; the three contact events differ only in their middle
        /// part.
        /// </summary>
        public const string GeneralOutOfOfficeSave                 = "General-OutOfOffice-Save";
        public const string GeneralUserFeedbackSave                = "General-UserFeedback-Save";
        public const string GeneralContactSupportRequest          = "General-ContactSupport-Request";
        public const string GeneralContactUsEmailRequest          = "General-ContactUsEmail-Request";
        public const string GeneralContactUsPhoneRequest          = "General-ContactUsPhone-Request";

        #endregion
        
        #region Cart

        /// <summary>
        /// Cart events keep a cost centre saved for a whole cart apart from one saved for a single
        /// cart item.
        /// </summary>
        public const string CartCostCenterSave                     = "Cart-CostCenter-Save";
        public const string CartCostCenterItemSave                 = "Cart-CostCenterItem-Save";

        #endregion
        
        #region Expense

        /// <summary>
        /// The first two values use longer action words than their constant names, CreateNewCart
        /// and AddNewItem, so search recorded data by value, not by name.
        /// </summary>
        public const string ExpenseCartCreate                      = "Expense-Cart-CreateNewCart";
        public const string ExpenseCartItemAdd                     = "Expense-Cart-AddNewItem";
        public const string ExpenseCartItemUpdate                  = "Expense-Cart-UpdateItem";
        public const string ExpenseReceiptSave                     = "Expense-Receipt-Save";
        public const string ExpenseReceiptSaveAndAdd               = "Expense-Receipt-SaveAndAdd";
        public const string ExpenseReceiptAdd                      = "Expense-Receipt-Add";
        public const string ExpenseSearchClaimsView                = "Expense-SearchClaims-View";

        #endregion
        
       #region Approval
       /// <summary>
       /// Every approval event ends in Request; submissions are split by kind (general, expense,
       /// travel) and kept apart from approval actions (travel, non-travel, super) and from viewing
       /// details.
       /// </summary>
       public const string ApprovalGeneralSubmitForApprovalRequest       = "Approval-GeneralSubmitForApproval-Request";
       public const string ApprovalExpenseSubmitForApprovalRequest       = "Approval-ExpenseSubmitForApproval-Request";
       public const string ApprovalTravelSubmitForApprovalRequest        = "Approval-TravelSubmitForApproval-Request";
       public const string ApprovalTravelApprovalRequest                 = "Approval-TravelApproval-Request";
       public const string ApprovalNonTravelApprovalRequest              = "Approval-NonTravelApproval-Request";
       public const string ApprovalSuperApprovalRequest                  = "Approval-SuperApproval-Request";
       public const string ApprovalViewApprovalDetailsRequest            = "Approval-ViewApprovalDetails-Request";

       #endregion
       
       #region Profile
       
       /// <summary>
       /// Profile events use Save for edits, Add for new entries and Delete for removals; credit
       /// cards have an ActivateToggle action instead of add and delete events.
       /// </summary>
       public const string ProfileAddressSave                     = "Profile-Address-Save";
       public const string ProfileAddressAdd                      = "Profile-Address-Add";
       public const string ProfileAddressDelete                   = "Profile-Address-Delete";
       public const string ProfileCarSave                         = "Profile-Car-Save";
       public const string ProfileCarAdd                          = "Profile-Car-Add";
       public const string ProfileCarDelete                       = "Profile-Car-Delete";
       public const string ProfileCreditCardSave                  = "Profile-CreditCard-Save";
       public const string ProfileCreditCardActivateToggle        = "Profile-CreditCard-ActivateToggle";
       public const string ProfileLoyaltyCardSave                 = "Profile-LoyaltyCard-Save";
       public const string ProfileLoyaltyCardAdd                  = "Profile-LoyaltyCard-Add"; 
       public const string ProfileLoyaltyCardDelete               = "Profile-LoyaltyCard-Delete"; 
       public const string ProfileCompanyProfileSave              = "Profile-CompanyProfile-Save";
       public const string ProfileContactDetailsSave              = "Profile-ContactDetails-Save"; 
       public const string ProfileEmergencyAndMedicalDetailsSave  = "Profile-EmergencyAndMedicalDetails-Save";
       public const string ProfilePersonalDetailsSave             = "Profile-PersonalDetails-Save";
       public const string ProfileTravelPreferencesSave           = "Profile-TravelPreferences-Save"; 
       public const string ProfileSignatureSave                   = "Profile-Signature-Save";
       /// <summary>
       /// All documents share one delete event, while each document kind (general, passport, visa,
       /// drivers licence, vaccination, Gautrain) has its own save event.
       /// </summary>
       public const string ProfileDocumentDelete                  = "Profile-Document-Delete";
       public const string ProfileGeneralDocumentSave             = "Profile-GeneralDocument-Save";
       public const string ProfilePassportSave                    = "Profile-Passport-Save";
       public const string ProfileVisaSave                        = "Profile-Visa-Save";
       public const string ProfileDriversLicenseSave              = "Profile-DriversLicense-Save";
       public const string ProfileVaccinationSave                 = "Profile-Vaccination-Save";
       public const string ProfileGautrainSave                    = "Profile-Gautrain-Save";
       
       #endregion
    
       #region Auth
       
        /// <summary>
        /// Auth events end in Request for calls that sign in, register or ask for an Otp, and in
        /// Save or Update for changes the user commits.
        /// </summary>
        public const string AuthForgotPasswordRequest       = "Auth-ForgotPassword-Request";
        public const string AuthLoginRequest                = "Auth-Login-Request";
        public const string AuthLoginWithOtpRequest         = "Auth-LoginWithOtp-Request";
        public const string AuthOtpRequest                  = "Auth-Otp-Request";
        public const string AuthRegisterRequest             = "Auth-Register-Request";
        public const string AuthResetPasswordSave            = "Auth-ResetPassword-Save";
        public const string AuthSiteMessagesUpdate          = "Auth-SiteMessages-Update";
        public const string AuthSsoLoginRequest             = "Auth-SsoLogin-Request";

        #endregion
       
       #region Booking
        
        /// <summary>
        /// These sit in the Booking group, but their values start with Travel, so they group under
        /// Travel in recorded data; they run from initialisation through checkout and submission to
        /// the booking outcome.
        /// </summary>
        public const string TravelBookingInitialised            = "Travel-Booking-Initialised";
        public const string TravelBookingCheckout               = "Travel-Booking-Checkout";
        public const string TravelBookingCheckoutReSelectingTicket = "Travel-Booking-CheckoutReSelectingTicket";
        public const string TravelBookingSubmitted              = "Travel-Booking-Submitted";
        public const string TravelBookingFailedRequest          = "Travel-Booking-FailedRequest";
        public const string TravelBookingBookingComplete        = "Travel-Booking-BookingComplete";
        public const string TravelBookingBookingSuccess         = "Travel-Booking-BookingSuccess";
        public const string TravelBookingBookingFailure         = "Travel-Booking-BookingFailure";
        
       #endregion

       #region Trips

       /// <summary>
       /// The Trips group has a single event, for deleting a trip document, and uses the singular
       /// Trip as its area.
       /// </summary>
       public const string TripDocumentDelete                = "Trip-Document-Delete";
       
       #endregion
    }
}
