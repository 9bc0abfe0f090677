/*
 * A view model for a screen that edits emergency contact, doctor and medical aid details. When the
 * view is created it fetches the additional profile, then the seat, time and meal lists, and loads
 * them all into one UserProfileAdditionalContext. The bindable properties read and write that
 * context's fields directly, so saving sends the edited context itself to the repository. A failed
 * fetch with no cached data shows an error and leaves the page with no content. A failed fetch
 * that still has cached data shows only a warning and carries on.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails
{
    public class EmergencyAndMedicalDetailsViewModel : ValdaDorViewModelBase
    {
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly IPickerValueRepository _pickerValueRepository;
        private readonly ISearchMasterRepository _searchMasterRepository;
        /// <summary>
        /// Created once in the constructor and never replaced. setupDefaultContext fills it through
        /// SetProfile, the properties below edit its fields, and saveProfileAction sends it to the
        /// repository.
        /// </summary>
        private readonly UserProfileAdditionalContext _context;

        public EmergencyAndMedicalDetailsViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository, IPickerValueRepository pickerValueRepository, ISearchMasterRepository searchMasterRepository) : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            _pickerValueRepository = pickerValueRepository;
            _searchMasterRepository = searchMasterRepository;
            _context = new UserProfileAdditionalContext();
            SaveProfileClickCommand = new DelegateCommand(saveProfileAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Returns false after showing the error and setting NoContent itself, so the caller only
        /// has to stop. The departure airport is passed on as a MasterLocation with only its Code
        /// set.
        /// </summary>
        private async Task<bool> setupDefaultContext(UserProfileAdditional additionalProfile)
        {
            var seats = _pickerValueRepository.GetSeatList();
            var times = _pickerValueRepository.GetTimeList();
            var mealResponse = await _searchMasterRepository.GetMeals(true);

            // A failed meal fetch that still has cached data falls through, and its Data is used
            // as the meal list.
            if (mealResponse != null && mealResponse.HasFailed && !mealResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), mealResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));
                ChangeContentStatus(LoadingStatus.NoContent);
                return false;
            }

            _context.SetProfile(additionalProfile, seats, mealResponse.Data, times, new MasterLocation { Code = additionalProfile.DepartureAirport });
            return true;
        }

        private async Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);

            var profileResponse = await _myProfileRepository.GetUserProfileAdditional();

            // A failure with nothing cached is the only case that stops here. A null response or a
            // success goes on to the later steps.
            if (profileResponse != null && profileResponse.HasFailed && !profileResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // When cached data exists, the warning is awaited so it is dismissed before the page
            // fills with the cached profile.
            if (profileResponse != null && profileResponse.HasFailed && profileResponse.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));

            // ShowContent is set only when both the profile and meal steps succeed. Otherwise the
            // state stays as setupDefaultContext left it.
            if (!await setupDefaultContext(profileResponse.Data))
                return;
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// A null or empty argument, including the default, falls back to the fixed title.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Emergency & Medical Details";
            }
            else
                PageTitle = pageTitle;
        }

        /// <summary>
        /// SetProperty gets a ref to the context field, so it writes the new value into _context
        /// and raises the change notification. The same pattern holds for each property below.
        /// </summary>
        public ValidatableObject<string> EmergencyContactName
        {
            get => _context.EmergencyContactName;
            set => SetProperty(ref _context.EmergencyContactName, value);
        }

        public ValidatableObject<string> EmergencyContactNumber
        {
            get => _context.EmergencyContactNumber;
            set => SetProperty(ref _context.EmergencyContactNumber, value);
        }

        public ValidatableObject<string> EmergencyContactEmail
        {
            get => _context.EmergencyContactEmail;
            set => SetProperty(ref _context.EmergencyContactEmail, value);
        }

        public ValidatableObject<string> DoctorsName
        {
            get => _context.DoctorsName;
            set => SetProperty(ref _context.DoctorsName, value);
        }

        public ValidatableObject<string> DoctorsNumber
        {
            get => _context.DoctorsNumber;
            set => SetProperty(ref _context.DoctorsNumber, value);
        }

        public ValidatableObject<string> MedicalAidNumber
        {
            get => _context.MedicalAidNumber;
            set => SetProperty(ref _context.MedicalAidNumber, value);
        }

        public ValidatableObject<string> MedicalAidName
        {
            get => _context.MedicalAidName;
            set => SetProperty(ref _context.MedicalAidName, value);
        }

        public DelegateCommand SaveProfileClickCommand { get; }

        /// <summary>
        /// Runs as async void because DelegateCommand takes a plain Action. If validation fails it
        /// returns before the loading state is set, so the form stays as it was.
        /// </summary>
        private async void saveProfileAction()
        {
            if (!_context.ValidateEmergencyAndMedicalDetails())
                return;

            ChangeContentStatus(LoadingStatus.Loading);
            ResultPrimitive<int> saveProfileResponse = await _myProfileRepository.SaveUserProfileAdditional(_context);

            // On failure the content is shown again, the entered values stay in _context, and the
            // user can press save to retry.
            if (saveProfileResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), saveProfileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // The analytics event is logged only after a successful save.
            LogAnalyticsEvent("Profile-EmergencyAndMedicalDetails-Save");
            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully), LocalizationHelper.Localize(LocalizationKey.Close));
            ChangeContentStatus(LoadingStatus.ShowContent);
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Profile");
            // Because the success dialog is awaited first, navigation back happens only after the
            // user closes it.
            await NavigationService.GoBackAsync();
        }
    }
}
