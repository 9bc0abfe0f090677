/*
 * Runs a password-reset request screen. When the view is created, it sets the title and prefills
 * the email from the "EmailAddress" navigation parameter. The reset command then validates the
 * context, logs an analytics event, sends the email to the auth repository and shows the user
 * message that comes back. A loading status brackets both the setup and the repository call. The
 * email is stored in a ForgotPasswordContext, so the bound property and the validation share one
 * object.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Auth;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.Auth
{
    public class ForgotPasswordViewModel : ValdaDorViewModelBase
    {
        private readonly IAuthRepository _authRepository;
        private readonly ForgotPasswordContext _context;

        public ForgotPasswordViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAuthRepository authRepository) : base(navigationService, dialogService)
        {
            EnabledAppLinkHandling = false;
            _authRepository = authRepository;
            _context = new ForgotPasswordContext();

            RequestPasswordResetClickCommand = new DelegateCommand(requestPasswordResetAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }
        private Task viewSetup()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            SetPageTitle();

            // The value is copied only when the key exists and holds a string; any other type
            // leaves the context's default email untouched.
            if (NavigationParameters.ContainsKey("EmailAddress") && NavigationParameters["EmailAddress"] is string emailAddress)
            {
                EmailAddress.Value = emailAddress;
            }

            ChangeContentStatus(LoadingStatus.ShowContent);
            // The setup does no asynchronous work, so it returns a completed task to fit the
            // Task-returning signature.
            return Task.FromResult(0);
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            // A null or empty argument falls back to the fixed title, which is how the
            // parameterless call in viewSetup gets its title.
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Forgot Password";
            }
            else
                PageTitle = pageTitle;
        }

        #region Fields
        public ValidatableObject<string> EmailAddress
        {
            get => _context.EmailAddress;
            // The setter swaps the whole validatable object in the context, then raises the change
            // notification through the new object.
            set
            {
                _context.EmailAddress = value;
                EmailAddress.RaisePropertyChanged(() => EmailAddress);
            }
        }
        #endregion

        #region Commands
        public DelegateCommand RequestPasswordResetClickCommand { get; }
        async void requestPasswordResetAction()
        {
            // Invalid input returns before the loading state or analytics event, so the page stays
            // as it was.
            if (!_context.Validate())
                return;

            ChangeContentStatus(LoadingStatus.Loading);

            LogAnalyticsEvent("Auth-ForgotPassword-Request");

            if (_context.EmailAddress.Value != null)
            {
                var output = await _authRepository.ForgotPasswordReset(_context.EmailAddress.Value);

                ChangeContentStatus(LoadingStatus.ShowContent);

                // On failure, the repository's message is shown and the method returns, so the
                // user stays on this page to try again. On success, the message is shown and the
                // code falls through to navigate back.
                if (output.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(AppResource.Attention, output.UserMessage, AppResource.Dismiss);
                    return;
                }

                await PageDialogService.DisplayAlertAsync(AppResource.Success, output.UserMessage, AppResource.Dismiss);
            }

            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Requested Password Reset");

            await NavigationService.GoBackAsync();
        }
        #endregion
    }
}
