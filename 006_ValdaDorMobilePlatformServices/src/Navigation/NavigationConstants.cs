/*
 * Defines the string keys used for navigation: names of pages, dialogs and a control, names of
 * values passed along with a navigation, and a region name. Each value comes from nameof, so it
 * always equals the constant's own identifier, and renaming a constant changes the key it carries.
 * Because these are const, every value is compiled into each assembly that references it, and a
 * change reaches that assembly only when it is rebuilt. The three classes are independent; they
 * share only the text ShoppingCartControl.
 */
#nullable disable
namespace ValdaDor.Mobile.Platform.Services.Navigation
{
    /// <summary>
    /// Keys for pages, dialogs and one control, grouped by blank lines only for reading. Member
    /// names in one class must differ and nameof copies each name, so every string in this class is
    /// distinct.
    /// </summary>
    public static class NavigationConstants
    {
        /// <summary>
        /// nameof yields only the identifier text, so NavigationPage becomes the string
        /// "NavigationPage". A refactoring rename changes both name and value, and any copy of the
        /// old text written as a literal elsewhere would then no longer match.
        /// </summary>
        public const string NavigationPage = nameof(NavigationPage);
        public const string AppEntryPointPage = nameof(AppEntryPointPage);
        public const string UserFeedbackPage = nameof(UserFeedbackPage);
        public const string ImageEditorPage = nameof(ImageEditorPage);
        public const string WebPageManager = nameof(WebPageManager);
        public const string AppMainPage = nameof(AppMainPage);
        public const string AppUpdatePage = nameof(AppUpdatePage);
        public const string ContactUsPage = nameof(ContactUsPage);
        public const string HomePage = nameof(HomePage);
        public const string CalendarPickerDialog = nameof(CalendarPickerDialog);
        public const string ValuePickerDialog = nameof(ValuePickerDialog);
        public const string GroupedValuePickerDialog = nameof(GroupedValuePickerDialog);
        public const string TransferUpdateListDialog = nameof(TransferUpdateListDialog);
        public const string PushNotificationConfirmationDialog = nameof(PushNotificationConfirmationDialog);

        /// <summary>
        /// This has the same text as RegionConstants.ShoppingCartControl, but the two are separate
        /// constants. Renaming one leaves the other unchanged, and the strings would then differ.
        /// </summary>
        public const string ShoppingCartControl = nameof(ShoppingCartControl);

        public const string SubmitForApprovalPage = nameof(SubmitForApprovalPage);
        public const string NonTravelApprovalTabPage = nameof(NonTravelApprovalTabPage);
        public const string SuperApprovalTabPage = nameof(SuperApprovalTabPage);
        public const string TravelApprovalTabPage = nameof(TravelApprovalTabPage);
        public const string ApprovalTabsPage = nameof(ApprovalTabsPage);
        public const string ApprovalWebPage = nameof(ApprovalWebPage);

        public const string ForgotPasswordPage = nameof(ForgotPasswordPage);
        public const string LoginAsPage = nameof(LoginAsPage);
        public const string LoginPage = nameof(LoginPage);
        public const string OtpScreenPage = nameof(OtpScreenPage);
        public const string RegisterPage = nameof(RegisterPage);
        public const string ResetPasswordPage = nameof(ResetPasswordPage);
        public const string SiteMessagePage = nameof(SiteMessagePage);
        
        public const string ExpenseClaimPage = nameof(ExpenseClaimPage);
        public const string ClaimDetailOverviewPage = nameof(ClaimDetailOverviewPage);
        public const string ClaimTypeSelectorPage = nameof(ClaimTypeSelectorPage);
        public const string NewExpenseClaimPage = nameof(NewExpenseClaimPage);
        public const string MyReceiptsListPage = nameof(MyReceiptsListPage);
        public const string ReceiptDetailPage = nameof(ReceiptDetailPage);
        
        public const string ExpenseMenuListPage = nameof(ExpenseMenuListPage);
        public const string ExpenseMenuPage = nameof(ExpenseMenuPage);

        public const string NotificationGroupPage = nameof(NotificationGroupPage);
        public const string NotificationDetailListPage = nameof(NotificationDetailListPage);

        public const string OutOfOfficePage  = nameof(OutOfOfficePage);
        
        public const string AddressDetailPage = nameof(AddressDetailPage);
        public const string AddressListPage = nameof(AddressListPage);
        public const string CarDetailPage = nameof(CarDetailPage);
        public const string CarListPage = nameof(CarListPage);
        public const string CreditCardDetailPage = nameof(CreditCardDetailPage);
        public const string CreditCardListPage = nameof(CreditCardListPage);
        public const string DocumentDetailPage = nameof(DocumentDetailPage);
        public const string DocumentListPage = nameof(DocumentListPage);
        public const string LoyaltyDetailPage = nameof(LoyaltyDetailPage);
        public const string LoyaltyListPage = nameof(LoyaltyListPage);
        public const string CompanyProfileDetailsPage = nameof(CompanyProfileDetailsPage);
        public const string ContactDetailsPage = nameof(ContactDetailsPage);
        public const string EmergencyAndMedicalDetailsPage = nameof(EmergencyAndMedicalDetailsPage);
        public const string PersonalDetailsPage = nameof(PersonalDetailsPage);
        public const string TravelPreferencesPage = nameof(TravelPreferencesPage);
        public const string CreateSignaturePage = nameof(CreateSignaturePage);
        public const string ViewSignaturePage = nameof(ViewSignaturePage);

        public const string ProfileMenuPage = nameof(ProfileMenuPage);
        
        public const string TravelMenuPage = nameof(TravelMenuPage);
        public const string NewBookingPage = nameof(NewBookingPage);
        public const string TravelTypeSelectorPage = nameof(TravelTypeSelectorPage);
        public const string BookingSuccessDialog = nameof(BookingSuccessDialog);
        public const string AirMissedSavingsDialog = nameof(AirMissedSavingsDialog);
        public const string FareRulesDialog = nameof(FareRulesDialog);
        public const string FareSelectionPage = nameof(FareSelectionPage);
        public const string FlightSelectionOverviewPage = nameof(FlightSelectionOverviewPage);
        public const string SearchFlightsPage = nameof(SearchFlightsPage);
        public const string TicketOptionSelectionPage = nameof(TicketOptionSelectionPage);
        public const string TicketSelectionPage = nameof(TicketSelectionPage);
        public const string CheckoutTravelPage = nameof(CheckoutTravelPage);
        public const string MyTripsPage = nameof(MyTripsPage);
        public const string TripItineraryPage = nameof(TripItineraryPage);
        public const string RewardsBookNowWebPage = nameof(RewardsBookNowWebPage);
        public const string TransferProgressPage = nameof(TransferProgressPage);

    }

    /// <summary>
    /// Keys for values handed to a page during navigation, such as an identifier or a URL. Each key
    /// only names the entry; the type of the value stored under it is not fixed here. As in the
    /// class above, member-name uniqueness makes every key in this class distinct.
    /// </summary>
    public static class NavigationParameterConstants
    {
        public const string Id = nameof(Id);
        /// <summary>
        /// nameof(Guid) yields the text "Guid" whichever symbol the name binds to, this constant or
        /// System.Guid, so the value is simply "Guid".
        /// </summary>
        public const string Guid = nameof(Guid);
        public const string ItemNumber = nameof(ItemNumber);
        public const string DocumentId = nameof(DocumentId);
        public const string TripDetail = nameof(TripDetail);
        public const string BookingResponse = nameof(BookingResponse);
        public const string TransferUpdateId = nameof(TransferUpdateId);
        public const string DocumentTypeOptions = nameof(DocumentTypeOptions);
        public const string SelectedDocument = nameof(SelectedDocument);
        public const string RefreshDocumentList = nameof(RefreshDocumentList);
        public const string ApprovalUrl = nameof(ApprovalUrl);
        public const string ApprovalGuid = nameof(ApprovalGuid);
        public const string FeedbackGuid = nameof(FeedbackGuid);
        public const string EditReceipt = nameof(EditReceipt);
        public const string WebViewTitle = nameof(WebViewTitle);
        public const string WebUrl = nameof(WebUrl);
        public const string IsLogout = nameof(IsLogout);
        public const string FirstTimeLoad = nameof(FirstTimeLoad);
        public const string AppVersionDetails = nameof(AppVersionDetails);
        public const string MessageList = nameof(MessageList);
        public const string EmailAddress = nameof(EmailAddress);
        public const string OldPassword = nameof(OldPassword);
        public const string ReLoginRequired = nameof(ReLoginRequired);
        public const string EditTravelAttachment = nameof(EditTravelAttachment);
        public const string TransferUpdates = nameof(TransferUpdates);

    }

    /// <summary>
    /// Names of regions. The single key has the same text as
    /// NavigationConstants.ShoppingCartControl, so a plain string comparison cannot tell this
    /// region name from that page key.
    /// </summary>
    public static class RegionConstants
    {
        public const string ShoppingCartControl = nameof(ShoppingCartControl);
    }
}
