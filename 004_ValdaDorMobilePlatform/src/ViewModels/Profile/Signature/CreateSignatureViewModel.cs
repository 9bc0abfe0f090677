/*
 * View model for a page that uploads a signature image and then returns to the previous page. When
 * the view is created, it reads the optional "Title" navigation parameter and uses it for both the
 * page title and the button text. The save command takes the StreamImageSource held in
 * CurrentSignature, writes it to a device file, reopens that file and uploads it through the
 * profile repository. On success it goes back with a "ReloadSignature" parameter, which
 * ViewSignatureViewModel.OnNavigatedTo uses to fetch the signature again.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Signature
{
    public class CreateSignatureViewModel : ValdaDorViewModelBase
    {
        private readonly IFileManager _fileManager;
        private readonly IMyProfileRepository _myProfileRepository;

        private ImageSource _currentSignature;
        private bool _showActionButtons;
        private string _addButtonText;

        public CreateSignatureViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IFileManager fileManager,
            IMyProfileRepository myProfileRepository
        )
            : base(navigationService, pageDialogService)
        {
            _fileManager = fileManager;
            _myProfileRepository = myProfileRepository;
            // The command runs the async void save action, so the caller never awaits it, and
            // errors inside it are handled only by its own try/catch.
            SaveSignatureClickCommand = new DelegateCommand(saveSignatureAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }
        
        /// <summary>
        /// Does all its work synchronously and returns an already completed task, so OnViewCreated
        /// can await it like the async setups of other view models.
        /// </summary>
        private Task viewSetup()
        {
            // Sets the default title first, so a title is already shown if the parameter lookup
            // below finds nothing.
            SetPageTitle();

            ChangeContentStatus(LoadingStatus.Loading);

            // If "Title" is missing, viewTitle is null, so the title stays "My Signature" and
            // AddButtonText becomes null; ViewSignatureViewModel passes "Add Signature" or "Update
            // Signature" here.
            NavigationParameters.TryGetValue("Title", out string viewTitle);

            SetPageTitle(viewTitle);
            AddButtonText = viewTitle;

            ChangeContentStatus(LoadingStatus.ShowContent);

            return Task.FromResult(0);
        }

        /// <summary>
        /// A null or empty title falls back to "My Signature"; any other text is used as given.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "My Signature";
            }
            else
                PageTitle = pageTitle;
        }

        /// <summary>
        /// Only a StreamImageSource value is saved; null or any other ImageSource kind makes the
        /// save command do nothing except switch the loading status.
        /// </summary>
        public ImageSource CurrentSignature
        {
            get => _currentSignature;
            set => SetProperty(ref _currentSignature, value);
        }

        public bool ShowActionButtons
        {
            get => _showActionButtons;
            set => SetProperty(ref _showActionButtons, value);
        }

        public string AddButtonText
        {
            get => _addButtonText;
            set => SetProperty(ref _addButtonText, value);
        }

        public DelegateCommand SaveSignatureClickCommand { get; }

        private async void saveSignatureAction()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            try
            {

                if (CurrentSignature is StreamImageSource imageSource)
                {
                    var token = new System.Threading.CancellationToken();
                    // The token is a default CancellationToken that can never be cancelled, and
                    // .Result waits for the stream before the method continues.
                    var stream = imageSource.Stream(token).Result;

                    // A null stream counts as no signature having been drawn, so the user is told
                    // and nothing is written or uploaded.
                    if (stream == null)
                    {
                        await PageDialogService.DisplayAlertAsync(
                            LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong),
                            LocalizationHelper.Localize(LocalizationKey.SignatureMissingMessage),
                            LocalizationHelper.Localize(LocalizationKey.System_Ok));

                        ChangeContentStatus(LoadingStatus.ShowContent);

                        return;
                    }

                    // The upload reads from the saved file rather than from the image stream, so
                    // the repository receives the stream returned by ReadFileFromPath for this
                    // path.
                    var filePath = await _fileManager.SaveFileToDevice(stream, "tempSignature", "jpg");

                    var fileStream = _fileManager.ReadFileFromPath(filePath);

                    var responses = await _myProfileRepository.SaveUserSignature(fileStream);

                    // On failure the repository's own UserMessage is shown and the user stays on
                    // this page so they can retry.
                    if (responses.HasFailed)
                    {
                        await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong), responses.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                        ChangeContentStatus(LoadingStatus.ShowContent);
                        return;
                    }
                    LogAnalyticsEvent("Profile-Signature-Save");

                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully), LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    ChangeContentStatus(LoadingStatus.ShowContent);

                    // Only the presence of this key is checked by ViewSignatureViewModel, not its
                    // value of true.
                    var navigationParams = new NavigationParameters
                    {
                        {"ReloadSignature", true},
                    };

                    LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Signature");

                    await NavigationService.GoBackAsync(navigationParams, false);
                }
            }
            catch (Exception e)
            {
                LogException(e, "Retrieving Signature after save");
            }
            finally
            {
                // Runs on every path, including the early returns and the catch, so the loading
                // indicator never stays on.
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
        }
    }
}
