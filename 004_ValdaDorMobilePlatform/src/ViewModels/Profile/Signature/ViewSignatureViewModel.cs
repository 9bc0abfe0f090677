/*
 * View model that shows the user's current signature and leads to the page for creating one. Setup
 * and the refresh command both fetch the signature from the profile repository. They tell the user
 * about failures and choose the button text "Add Signature" or "Update Signature", depending on
 * whether an attachment exists. The create command passes that text as "Title" to
 * CreateSignaturePage. When that page returns with "ReloadSignature", OnNavigatedTo runs the setup
 * again so the new upload is shown.
 */
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Signature
{
    public class ViewSignatureViewModel : ValdaDorViewModelBase
    {
        private readonly IMyProfileRepository _myProfileRepository;

        private UserSignature _currentSignature;
        private string _addButtonText;

        public ViewSignatureViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository
        )
            : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            CreateSignatureClickCommand = new DelegateCommand(createSignatureAction);
            RefreshSignatureClickCommand = new DelegateCommand(refreshSignatureAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// A response can end in three ways: failed with no cached data shows an error and
        /// NoContent, and CurrentSignature is left unchanged. Failed with cached data shows a
        /// warning and goes on with the cached Data. Success goes on directly.
        /// </summary>
        private async Task viewSetup()
        {
            SetPageTitle();

            ChangeContentStatus(LoadingStatus.Loading);

            var profileResponse = await _myProfileRepository.GetUserSignature();

            if (profileResponse.HasFailed && !profileResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong),
                    profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            if (profileResponse.HasFailed && profileResponse.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // Data may be null here, for example when the request succeeded but returned no
            // signature; the null-conditional check below covers that.
            CurrentSignature = profileResponse.Data;

            // Both a null signature and a signature without an Attachment count as none, so the
            // button offers "Add Signature" and the content area shows NoContent.
            if (CurrentSignature?.Attachment == null)
            {
                AddButtonText = "Add Signature";
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            AddButtonText = "Update Signature";

            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "My Signature";
            }
            else
                PageTitle = pageTitle;
        }

        public UserSignature CurrentSignature
        {
            get => _currentSignature;
            // The setter is private, so only the loading code in this class replaces the
            // signature.
            private set => SetProperty(ref _currentSignature, value);
        }

        public string AddButtonText
        {
            get => _addButtonText;
            set => SetProperty(ref _addButtonText, value);
        }

        public DelegateCommand CreateSignatureClickCommand { get; }

        public DelegateCommand RefreshSignatureClickCommand { get; }

        private async void createSignatureAction()
        {
            // AddButtonText becomes both the title and the button text on CreateSignaturePage, so
            // it must already be set by a completed load before this runs.
            var navigationParams = new NavigationParameters
            {
                {"Title", AddButtonText}
            };

            LoggingManager.Current.AddActionBreadcrumb("Create Signature");

            await NavigationHandler.NavigateToPageAsync(NavigationService, "CreateSignaturePage", navigationParams, false);
        }

        /// <summary>
        /// Repeats viewSetup's fetch, alerts and button logic, except that it does not reset the
        /// page title, so changes to one usually need to be made in the other too.
        /// </summary>
        private async void refreshSignatureAction()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            var profileResponse = await _myProfileRepository.GetUserSignature();

            if (profileResponse.HasFailed && !profileResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong),
                    profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            if (profileResponse.HasFailed && profileResponse.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            CurrentSignature = profileResponse.Data;

            if (CurrentSignature?.Attachment == null)
            {
                AddButtonText = "Add Signature";
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            AddButtonText = "Update Signature";

            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// The base handler runs first. The reload happens only when the key is present, so a plain
        /// back navigation without the parameter keeps the signature already shown.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("ReloadSignature")) await viewSetup();
        }

    }
}
