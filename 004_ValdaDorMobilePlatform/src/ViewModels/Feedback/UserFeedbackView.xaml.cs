/*
 * Shows a feedback form that either answers an existing feedback request or sends standalone
 * feedback. When the view is created, viewSetup reads a "FeedbackGuid" navigation parameter: an
 * empty Guid selects standalone mode, and any other value loads the request detail from the
 * repository, going back after an alert if that fails. Rating, Reason and the loaded detail live
 * in a shared context object that the public properties pass through to. On submit the context is
 * validated, then HasFeedbackRequest chooses between completing the request and creating new
 * feedback. Afterwards the page goes back in request mode or clears the form in standalone mode.
 */
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Models.DataModels.Feedback;
using System;
using ValdaDor.Mobile.Platform.Models.ContextModels.Feedback;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.Feedback
{
    public class UserFeedbackViewModel : ValdaDorViewModelBase
    {
        private readonly IFeedbackRepository _feedbackRepository;
        /// <summary>
        /// Holds Rating, Reason and CurrentFeedbackRequest, and its Validate() decides whether a
        /// submit may go ahead.
        /// </summary>
        private readonly UserFeedbackContext _context;
        /// <summary>
        /// Stays Guid.Empty unless navigation supplies a value, and the empty value means
        /// standalone mode.
        /// </summary>
        private Guid _feedbackGuid;
        private bool _hasFeedbackRequest;

        public UserFeedbackViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IFeedbackRepository feedbackRepository) : base(navigationService, pageDialogService)
        {
            _feedbackRepository = feedbackRepository;
            _context = new UserFeedbackContext();
            SubmitFeedbackClickCommand = new DelegateCommand(submitFeedbackAction);
            setupDefaultContext();
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
        }

        private async Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);

            // When the key is absent or not a Guid, the field keeps its current value, which is
            // Guid.Empty on a fresh view model.
            if (NavigationParameters.TryGetValue("FeedbackGuid", out Guid feedbackGuid))
                _feedbackGuid = feedbackGuid;

            // Standalone mode skips the fetch entirely, and a later submit goes to
            // SubmitNewUserFeedback.
            if(_feedbackGuid.Equals(Guid.Empty))
            {
                HasFeedbackRequest = false;

                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            var feedbackResult = await _feedbackRepository.GetFeedBack(_feedbackGuid);

            // A successful result with no data is handled like a failure, since the form has no
            // request to show.
            if (feedbackResult.HasFailed || feedbackResult.Data is null)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), feedbackResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Unable To Fetch Feedback");
                await NavigationService.GoBackAsync();
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // The detail is assigned before the flag turns true, so anything bound to
            // HasFeedbackRequest finds the request already filled in.
            CurrentFeedbackRequest = feedbackResult.Data;
            HasFeedbackRequest = true;

            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            //IF THE NEW TITLE IS BLANK, SET DEFAULT PAGE TITLE
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Feedback";
            }
            else
            {
                //SET THE NEW PAGE TITLE
                PageTitle = pageTitle;
            }
        }

        public ValidatableObject<double> Rating
        {
            get => _context.Rating;
            set
            {
                _context.Rating = value;
                Rating.RaisePropertyChanged(() => Rating);
            }
        }

        public ValidatableObject<string> Reason
        {
            get => _context.Reason;
            set
            {
                _context.Reason = value;
                Reason.RaisePropertyChanged(() => Reason);
            }
        }

        public FeedbackRequestDetail CurrentFeedbackRequest
        {
            get => _context.CurrentFeedbackRequest;
            // Passing _context.CurrentFeedbackRequest by ref requires it to be a field on the
            // context, not a property.
            private set => SetProperty(ref _context.CurrentFeedbackRequest, value);
        }

        public bool HasFeedbackRequest
        {
            get => _hasFeedbackRequest;
            set => SetProperty(ref _hasFeedbackRequest, value);
        }

        public DelegateCommand SubmitFeedbackClickCommand { get; }

        /// <summary>
        /// As an async void command handler, any exception thrown by the awaited repository calls
        /// is not caught here.
        /// </summary>
        private async void submitFeedbackAction()
        {
            // An invalid form returns before the loading state is set, so the page stays editable.
            if (!_context.Validate()) return;

            ChangeContentStatus(LoadingStatus.Loading);

            // Convert.ToInt32 rounds the double half-to-even, so a rating of 3.5 becomes 4 and 2.5
            // becomes 2. A null Reason is sent as an empty string.
            var feedbackResult = HasFeedbackRequest
                ? await _feedbackRepository.CompleteFeedbackRequest(_feedbackGuid, Convert.ToInt32(Rating.Value), Reason.Value ?? "")
                : await _feedbackRepository.SubmitNewUserFeedback(Convert.ToInt32(Rating.Value), Reason.Value ?? "");

            // On failure the entered values are kept, so the user can retry without typing them
            // again.
            if (feedbackResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), feedbackResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            LogAnalyticsEvent("General-UserFeedback-Save");

            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize( LocalizationKey.FeedbackSuccessfullySubmitted), LocalizationHelper.Localize(LocalizationKey.Close));
            ChangeContentStatus(LoadingStatus.ShowContent);
            if (HasFeedbackRequest)
            {
                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - User Feedback Request");
                await NavigationService.GoBackAsync();
                return;
            }

            // In standalone mode the page stays open, and clearing Errors after the reset stops
            // the emptied form from showing messages from the last attempt.
            Rating.Value = 0;
            Rating.Errors.Clear();
            Reason.Value = string.Empty;
            Reason.Errors.Clear();
        }
    }
}
