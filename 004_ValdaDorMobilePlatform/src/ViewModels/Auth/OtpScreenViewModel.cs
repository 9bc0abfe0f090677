/*
 * Drives the one-time-password entry screen that follows registration. It takes the registration
 * context from navigation, shows where the code was sent, and signs in using the entered code as
 * the password. viewSetup runs after the view is created. It swaps the default context for the one
 * passed under "OtpContext" and copies that context's response email address into the login
 * context, so the page needs that parameter for submit to send a real address. A successful OTP
 * login makes the reset-password page the new root and passes the code on under "OTP". Resend
 * works on the same context, so a newly returned email address replaces the old one before the
 * next submit.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Auth;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Platform.ViewModels.Auth
{
    public class OtpScreenViewModel : ValdaDorViewModelBase
    {
        private readonly IAuthRepository _authRepository;
        
        /// <summary>
        /// Starts as an empty context so bindings have something to read before navigation arrives;
        /// viewSetup may replace it, which is why it is not readonly.
        /// </summary>
        private RegisterOtpContext _context;
        /// <summary>
        /// Built once and reused on every submit: submitAction rewrites the email, password and OTP
        /// flag each time, while app version and manufacturer keep the values set in the
        /// constructor.
        /// </summary>
        private readonly LoginContext _loginContextContext;
        
        public OtpScreenViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IAuthRepository authRepository) 
            : base(navigationService, pageDialogService)
        {
            EnabledAppLinkHandling = false;
            
            _authRepository = authRepository;
            
            _context = new RegisterOtpContext();
            _loginContextContext = new LoginContext();

            ContactSupportClickCommand = new DelegateCommand(contactSupportAction);
            ResubmitOtpClickCommand = new DelegateCommand(resubmitOtpAction);
            SubmitClickCommand = new DelegateCommand(submitAction);
            
            // Runs in the constructor, so the device fields are already on the login context
            // before any submit.
            setupDefaultContext();
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }
        
        #region Extensions
        
        private void setupDefaultContext()
        {
            _loginContextContext.AppVersion = AppInfo.VersionString;
            // Any platform other than iOS, Android included, is reported as "Google".
            _loginContextContext.Manufacturer = DeviceInfo.Platform == DevicePlatform.iOS ? "Apple" : "Google";
        }

        private Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.Loading);

            // When the parameter is missing or is not a RegisterOtpContext, the default context
            // from the constructor stays in use for the heading and for submit.
            if (NavigationParameters.ContainsKey("OtpContext"))
            {
                if (NavigationParameters["OtpContext"] is RegisterOtpContext context)
                {
                    _context = context;
                    RaisePropertyChanged(nameof(OneTimePassword));
                    // Validation rules are added to the context received from navigation, which is
                    // the one submitAction validates.
                    _context.AddValidations();
                    // Copies the address returned by the earlier OTP request; submitAction copies
                    // it again, since a resend may have changed it.
                    _loginContextContext.EmailAddress.Value = _context.ResponseEmailAddress;
                    setInstructionMessage();
                }
            }
            
            setInstructionMessage();

            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
            return Task.CompletedTask;
        }
        
        public override void SetPageTitle(string pageTitle = "")
        {
            // A null or empty argument falls back to "Enter OTP"; viewSetup always calls it with
            // no argument.
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Enter OTP";
            }
            else
            {
                PageTitle = pageTitle;
            }
        }
        
        #endregion

        #region Bindings

        public ValidatableObject<string> OneTimePassword
        {
            // Reads through to the current context; viewSetup raises its change when it swaps the
            // context, so the binding points at the received one.
            get => _context.OneTimePassword;
            set
            {
                _context.OneTimePassword = value;
                _context.OneTimePassword.RaisePropertyChanged(() => OneTimePassword);
            }
        }

        private string _headingMessageText;
        public string HeadingMessageText
        {
            get => _headingMessageText;
            set => SetProperty(ref _headingMessageText, value);
        }
        #endregion

        #region Commands
        
        public DelegateCommand ContactSupportClickCommand { get; }
        
        public DelegateCommand ResubmitOtpClickCommand { get; }
        
        public DelegateCommand SubmitClickCommand { get; }

        #endregion

        #region ClickActions
        
        /// <summary>
        /// Validation failure returns before the loading state is shown. On success it signs in
        /// with the OTP as the password and then replaces the stack with the reset-password page.
        /// </summary>
        private async void submitAction()
        {
            if (!_context.ValidateOneTimePasswordAction()) return;
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.Loading);
            
            _loginContextContext.EmailAddress.Value = _context.ResponseEmailAddress;
            // The OTP takes the place of the password, and IsOtpLogin marks the request as an OTP
            // sign-in.
            _loginContextContext.Password = _context.OneTimePassword;
            _loginContextContext.IsOtpLogin = true;
            
            var loginResult = await _authRepository.Login(_loginContextContext);
            // On failure the alert shows the repository's user message and the screen stays, so
            // the user can retry or resend.
            if (loginResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync($"{LocalizationHelper.Localize(LocalizationKey.Title_SignInFailed)}", 
                    $"{loginResult.UserMessage}", 
                    $"{LocalizationHelper.Localize(LocalizationKey.System_Ok)}");
                ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
                return;
            }
            LogAnalyticsEvent("Auth-LoginWithOtp-Request");
            
            // ResetPasswordViewModel checks for the "OTP" key first and uses its value as the old
            // password for UpdatePassword.
            NavigationParameters navigationParams = new NavigationParameters {{"OTP", _context.OneTimePassword.Value}};
            LoggingManager.Current.AddActionBreadcrumb("Reset Password");
            await NavigationHandler.SetPageAsRootWithNavigationPageAsync(NavigationService, "ResetPasswordPage", navigationParams, isAnimated: false);

            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
        }
            
        /// <summary>
        /// Requests a fresh code with the current context; on success it stores the returned email
        /// address for the next submit, but the heading text is not rebuilt.
        /// </summary>
        private async void resubmitOtpAction()
        {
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
            LogAnalyticsEvent("Auth-Otp-Request");
            
            _context.ResponseEmailAddress = requestOtpResult.Data;
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
        }
        
        /// <summary>
        /// Logs the event, then dials the support number only when the device reports it can open a
        /// tel: URI; otherwise only the loading state toggles.
        /// </summary>
        private async void contactSupportAction()
        {
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.Loading);
            
            LogAnalyticsEvent("General-ContactSupport-Request");
            
            var request = new Uri($"tel:+27 10 555 0199");
            var canOpen = await Launcher.CanOpenAsync(request);
            if (canOpen)
                await Launcher.OpenAsync(request);

            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
        }
        
        #endregion

        #region NavMethods
        
        private void setInstructionMessage()
        {
            // IsMobileOtp selects both the wording and the field shown, e.g. a mobile OTP gives
            // "…sent to your Mobile Number: " followed by the context's mobile number value.
            var deliveryMethod = _context.IsMobileOtp ? "Mobile Number" : "Email Address";
            var contactDetail = _context.IsMobileOtp ? _context.MobileNumber.Value : _context.EmailAddress.Value;

            var message = $"Please enter the One-Time Pin sent to your {deliveryMethod}: {contactDetail}";
            
            HeadingMessageText = $"{message}";
        }

        #endregion
    }
}
