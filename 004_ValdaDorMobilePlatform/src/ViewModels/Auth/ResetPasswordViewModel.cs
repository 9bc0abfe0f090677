/*
 * Lets the user choose a new password, either after an OTP sign-in or when asked to update an
 * existing one. Once the view is created, it loads the password rules from the auth repository,
 * applies them to the context and adds validations. It then takes the old password from the "OTP"
 * or "OldPassword" navigation parameter; failure at either step sends the user back to login.
 * Saving calls UpdatePassword with the old and new values. The user then lands on the site
 * messages page when the message repository returns any messages, and otherwise on the app main
 * page with first-load flags.
 */
using System.Linq;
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
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Auth
{
    public class ResetPasswordViewModel : ValdaDorViewModelBase
    {
        private readonly IAuthRepository _authRepository;
        
        private readonly ISiteMessageRepository _messageRepository;
        
        public ResetPasswordViewModel(INavigationService navigationService, 
            IPageDialogService pageDialogService, 
            IAuthRepository authRepository, 
            ISiteMessageRepository messageRepository) 
            : base(navigationService, pageDialogService)
        {
            EnabledAppLinkHandling = false;
            HasBackButton = false;
            HasNavigationBar = false;
            
            _authRepository = authRepository;
            
            _messageRepository = messageRepository;

            // Context is get-only and created here, so every binding and UpdatePassword call
            // refers to this one instance.
            Context = new ResetPasswordContext();

            ResetPasswordClickCommand = new DelegateCommand(resetPasswordAction);
            
            setupDefaultContext();
        }

        protected override async System.Threading.Tasks.Task OnViewCreated()
        {
            await viewSetup();
        }
        
        #region Extensions
        
        private void setupDefaultContext()
        {
            
        }
        
        private async System.Threading.Tasks.Task viewSetup()
        {
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.Loading);

            // Rules load first; if they fail, the user goes to login before any validation or old
            // password is set.
            var passwordResetRules = await _authRepository.GetPasswordResetRules();
            if (passwordResetRules.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Title_SignInFailed), 
                    LocalizationHelper.Localize(LocalizationKey.Auth_Message_OneTimePasswordNotProvided), 
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                LoggingManager.Current.AddActionBreadcrumb("Login");
                await NavigationHandler.NavigateToLogin(NavigationService);
                ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
                return;
            }
            // Successful but null data leaves the context's existing Requirements in place.
            if (passwordResetRules.Data != null) Context.Requirements = passwordResetRules.Data;
            // Requirements are already assigned when AddValidations runs.
            Context.AddValidations();
            
            // "OTP" wins when both keys are present; both branches store the value as OldPassword
            // and differ only in the page title.
            if (NavigationParameters.ContainsKey("OTP") && NavigationParameters["OTP"] is string otp)
            {
                SetPageTitle("One-Time Password");
                OldPassword = otp;
            }
            else if (NavigationParameters.ContainsKey("OldPassword") && NavigationParameters["OldPassword"] is string oldPassword)
            {
                SetPageTitle("Update Password");
                OldPassword = oldPassword;
            }
            else
            {
                // With neither parameter there is no old password to send, so the user returns to
                // login with the same alert as a rules failure.
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Title_SignInFailed), 
                    LocalizationHelper.Localize(LocalizationKey.Auth_Message_OneTimePasswordNotProvided), 
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                LoggingManager.Current.AddActionBreadcrumb("Login");
                await NavigationHandler.NavigateToLogin(NavigationService);
                ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
                return;
            }
            
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
        }
        
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "One-Time Password";
            }
            else
            {
                PageTitle = pageTitle;
            }
        }
        
        #endregion

        #region Bindings

        public ValidatableObject<string> Password
        {
            get => Context.Password;
            set
            {
                Context.Password = value;
                Context.Password.RaisePropertyChanged(() => Password);
            }
        }
        
        public ValidatableObject<string> ConfirmPassword
        {
            get => Context.ConfirmPassword;
            set
            {
                Context.ConfirmPassword = value;
                Context.ConfirmPassword.RaisePropertyChanged(() => ConfirmPassword);
            }
        }
        
        /// <summary>
        /// Private and not bound by the view; it only holds the old password in the context for
        /// UpdatePassword.
        /// </summary>
        private string OldPassword
        {
            get => Context.OldPassword;
            set
            {
                Context.OldPassword = value;
                RaisePropertyChanged(nameof(OldPassword));
            }
        }
        
        private ResetPasswordContext Context { get; }

        #endregion

        #region Commands
        
        public DelegateCommand ResetPasswordClickCommand { get; }
        
        #endregion

        #region ClickActions
        
        private async void resetPasswordAction()
        {
            // Returns without a message when validation fails.
            if(!Context.Validate()) return;
            // When OldPassword or the new value is null, the update call is skipped and the flow
            // moves straight to the site message check.
            if(OldPassword != null && Password.Value != null)
            {
                var resetResult = await _authRepository.UpdatePassword(OldPassword,Password.Value);
                // On failure the alert shows the server's message and the user stays to try
                // another password.
                if (resetResult.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Title_SignInFailed), $"{resetResult.UserMessage}", LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
                    return;
                }
            }
            LogAnalyticsEvent("Auth-ResetPassword-Save");
            // The next root depends on this list. Any messages go to SiteMessagePage under
            // "MessageList"; an empty list, a failure or null data go to AppMainPage.
            var siteMessageResult = await _messageRepository.GetSiteMessageList();
            if (siteMessageResult.Data != null && siteMessageResult.IsSuccess && siteMessageResult.Data.Any())
            {
                var navigationParams = new NavigationParameters { { "MessageList", siteMessageResult.Data } };
                LoggingManager.Current.AddActionBreadcrumb("Site Messages");
                await NavigationHandler.SetPageAsRootWithNavigationPageAsync(NavigationService, 
                    "SiteMessagePage", 
                    navigationParams, 
                    isAnimated: false);
                ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
            }
            else
            {
                // FirstTimeLoad and FromManualLogin are both set to true for the main page to
                // read.
                NavigationParameters navigationParams = new NavigationParameters{{"FirstTimeLoad", true}, {"FromManualLogin", true}};
                LoggingManager.Current.AddActionBreadcrumb("App Menu - Home Navigation");
                await NavigationHandler.SetPageAsRootAsync(NavigationService, "AppMainPage", navigationParams, isAnimated: false);
                ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
            }
        }
        
        #endregion
    }
    
    
}
