/*
 * Collects an email address or a mobile number with its country, asks the auth repository to send
 * a one-time password, and moves on to the OTP screen. The bound EmailAddress, MobileCountry and
 * MobileNumber properties read and write straight into one RegisterOtpContext. That context is
 * created once and handed on whole under "OtpContext", so the OTP screen works on the same object
 * the user filled in here. The country comes from a grouped picker dialog, not typed entry. The
 * email address the server returns is stored on the context before navigating, and the OTP screen
 * then signs in with it.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Auth;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Platform.ViewModels.Auth
{
    public class RegisterViewModel : ValdaDorViewModelBase
    {
        private readonly IAuthRepository _authRepository;
        
        private readonly IDialogService _dialogService;
        
        /// <summary>
        /// One context for the page's lifetime; it is readonly because bindings write into its
        /// members rather than replacing it.
        /// </summary>
        private readonly RegisterOtpContext _context;
        
        public RegisterViewModel(INavigationService navigationService, 
            IPageDialogService pageDialogService, 
            IAuthRepository authRepository,
            IDialogService dialogService) 
            : base(navigationService, pageDialogService)
        {
            EnabledAppLinkHandling = false;
            
            _authRepository = authRepository;
            
            _dialogService = dialogService;
            
            _context = new RegisterOtpContext();
            
            SelectCountryClickCommand = new DelegateCommand(selectCountryAction);
            ContactSupportClickCommand = new DelegateCommand(contactSupportAction);
            SubmitClickCommand = new DelegateCommand(submitAction);
            
            setupDefaultContext();
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        #region Extensions
        
        private void setupDefaultContext()
        {
        }
        
        private Task viewSetup()
        {
            SetPageTitle();
            
            HeadingMessageText = "Please enter either your email address or phone number to receive an One-Time Password on";

            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);

            // Task.FromResult(0) serves as an already-completed task because nothing in this
            // method is awaited.
            return Task.FromResult(0);
        }
        
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Register";
            }
            else
            {
                PageTitle = pageTitle;
            }
        }
        
        #endregion

        #region Bindings

        public ValidatableObject<string> EmailAddress
        {
            get => _context.EmailAddress;
            set
            {
                _context.EmailAddress = value;
                _context.EmailAddress.RaisePropertyChanged(() => EmailAddress);
            }
        }

        public ValidatableObject<MasterCountry> MobileCountry
        {
            get => _context.MobileCountry;
            // SetProperty takes the context member by ref, which C# allows only for a field, so
            // MobileCountry and MobileNumber must stay fields on RegisterOtpContext.
            set => SetProperty(ref _context.MobileCountry, value);
        }
        
        public ValidatableObject<string> MobileNumber
        {
            get => _context.MobileNumber;
            set => SetProperty(ref _context.MobileNumber, value);
        }

        private string _headingMessageText;
        public string HeadingMessageText
        {
            get => _headingMessageText;
            set => SetProperty(ref _headingMessageText, value);
        }
        #endregion
        
        #region Commands

        public DelegateCommand SelectCountryClickCommand { get; }

        public DelegateCommand ContactSupportClickCommand { get; }
        
        public DelegateCommand SubmitClickCommand { get; }

        #endregion

        #region ClickActions

        private async void selectCountryAction()
        {
            // Returns straight away when DialogNavigationHelper reports an open dialog, so
            // repeated taps do not stack pickers.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;
        
            // ItemType MasterCountry tells the grouped picker which list to show.
            var dialogParameters = new DialogParameters
            {
                {"PickerOptions", new PickerOptionBase
                {
                    ItemType = ValuePickerItemType.MasterCountry
                }}
            };
            
            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);
            // Closing the dialog without a selection leaves the country unchanged; a selection is
            // written into the existing ValidatableObject's Value, not a new object.
            if (result.Parameters.ContainsKey("SelectedPickerResult") && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                MobileCountry.Value = pickerResult.Value as MasterCountry ?? throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// A validation failure returns before the loading state is shown; a request failure shows
        /// the message and stays on this page.
        /// </summary>
        private async void submitAction()
        {
            try
            {
                if (!_context.Validate()) return;
            }
            catch (Exception)
            {
            }
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.Loading);
            
            var requestOtpResult = await _authRepository.RequestOtp(_context);
            if (requestOtpResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync($"{LocalizationHelper.Localize(LocalizationKey.Title_SignInFailed)}", 
                    $"{requestOtpResult.UserMessage}", 
                    $"{LocalizationHelper.Localize(LocalizationKey.System_Ok)}");
                ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
                return;
            }
            LogAnalyticsEvent("Auth-Register-Request");

            // Must be set before navigating, because the OTP screen copies ResponseEmailAddress
            // into its login context during its own setup.
            _context.ResponseEmailAddress = requestOtpResult.Data;
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);

            // "OtpContext" is the key OtpScreenViewModel reads; passing the context itself carries
            // over the entered email, mobile fields and IsMobileOtp for its heading.
            NavigationParameters navigationParams = new NavigationParameters{{"OtpContext", _context}};
            LoggingManager.Current.AddActionBreadcrumb("Otp Screen");
            // Pushes onto the stack rather than resetting the root, so this page stays beneath the
            // OTP screen.
            await NavigationHandler.NavigateToPageAsync(NavigationService, "OtpScreenPage", navigationParams, isAnimated: false);
        }
        
        private async void contactSupportAction()
        {
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.Loading);
            
            LogAnalyticsEvent("General-ContactSupport-Request");
            
            // Same support number and flow as on the OTP screen: dial only if the device can open
            // a tel: URI.
            var request = new Uri($"tel:+27 10 555 0199");
            var canOpen = await Launcher.CanOpenAsync(request);
            if (canOpen)
                await Launcher.OpenAsync(request);

            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
        }
        #endregion
    }
}
