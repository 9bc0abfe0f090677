/*
 * Drives a page listing the user's loyalty entries from the profile repository, with refresh,
 * open, add and delete actions. The list is loaded when the view is created, and loaded again when
 * the page is navigated to with a "RefreshLoyaltyList" parameter. Each load shows an error or a
 * warning depending on whether cached data came back, attaches the delete command to every entry,
 * and switches the content status between loading, content and no content. Selecting or adding
 * opens the detail page, while deleting asks for confirmation, calls the repository, then reloads
 * through the refresh path.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Loyalties
{
    public class LoyaltyListViewModel : ValdaDorViewModelBase
    {
        private readonly IMyProfileRepository _myProfileRepository;
        /// <summary>
        /// Holds the LoyaltyList backing field, so the list's value lives in this context object
        /// while change notification still goes through SetProperty.
        /// </summary>
        private readonly UserLoyaltyListContext _context;

        public LoyaltyListViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IMyProfileRepository myProfileRepository) : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            _context = new UserLoyaltyListContext();
            // Pull-to-refresh reuses the refresh path with the PullToRefresh status, so the view
            // can show its refresh indicator instead of the full loading state.
            RefreshListClickCommand = new DelegateCommand(async () => await refreshListAction(LoadingStatus.PullToRefresh));
            SelectedItemClickCommand = new DelegateCommand<UserLoyalty>(selectedItemAction);
            AddLoyaltyClickCommand = new DelegateCommand(addLoyaltyAction);
            DeleteLoyaltyClickCommand = new DelegateCommand<UserLoyalty>(deleteLoyaltyAction);
            setupDefaultContext();
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
            SetPageTitle("");
        }

        /// <summary>
        /// Initial load. Unlike refreshListAction, it can open an entry named by an "Id" navigation
        /// parameter, and on a failure with no cached data it leaves LoyaltyList as it was.
        /// </summary>
        private async Task viewSetup()
        {
            SetPageTitle("");
            ChangeContentStatus(LoadingStatus.Loading);

            var response = await _myProfileRepository.GetUserLoyalties();

            // No data at all came back, so the error is shown and the page falls to the no-content
            // state.
            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // Cached data came back despite the failure, so the user is only warned and the cached
            // entries are still shown.
            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            if (response.Data.Any())
            {
                // Each entry carries the view model's delete command, so a row's delete action
                // calls deleteLoyaltyAction with that entry.
                foreach (var car in response.Data)
                {
                    car.DeleteCommand = DeleteLoyaltyClickCommand;
                }

                LoyaltyList = new ObservableCollection<UserLoyalty>(response.Data);

                // If the page was opened with Id 7 and an entry with Id 7 is loaded, the selection
                // command opens its detail page at once. With no match, nothing is opened.
                if (NavigationParameters.TryGetValue("Id", out int id))
                {
                    UserLoyalty loyalty = LoyaltyList.FirstOrDefault(x => x.Id == id);
                    if (loyalty != null)
                    {
                        SelectedItemClickCommand.Execute(loyalty);
                    }
                }
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
                ChangeContentStatus(LoadingStatus.NoContent);
        }

        /// <summary>
        /// A null or empty title falls back to "My Loyalties", so the SetPageTitle("") calls in
        /// this class set the default title.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "My Loyalties";
            }
            else
                PageTitle = pageTitle;
        }

        public ObservableCollection<UserLoyalty> LoyaltyList
        {
            get => _context.LoyaltyList;
            // The context member is passed by ref, which the language allows only for a field, so
            // SetProperty can assign it and raise the change notification.
            set => SetProperty(ref _context.LoyaltyList, value);
        }

        public DelegateCommand RefreshListClickCommand { get; }
        public DelegateCommand<UserLoyalty> SelectedItemClickCommand { get; }
        public DelegateCommand AddLoyaltyClickCommand { get; }
        public DelegateCommand<UserLoyalty> DeleteLoyaltyClickCommand { get; }

        private async Task refreshListAction(LoadingStatus loadingStatus = LoadingStatus.PullToRefresh)
        {
            ChangeContentStatus(loadingStatus);

            var response = await _myProfileRepository.GetUserLoyalties();

            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                // The list is emptied here so earlier entries are not left in place under the
                // no-content status.
                LoyaltyList = new ObservableCollection<UserLoyalty>();
                return;
            }

            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            if (response.Data.Any())
            {
                foreach (var car in response.Data)
                {
                    car.DeleteCommand = DeleteLoyaltyClickCommand;
                }

                LoyaltyList = new ObservableCollection<UserLoyalty>(response.Data);
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
                ChangeContentStatus(LoadingStatus.NoContent);
        }

        /// <summary>
        /// The entry goes to the detail page under the "SelectedLoyalty" key, and a null entry is
        /// ignored.
        /// </summary>
        private async void selectedItemAction(UserLoyalty item)
        {
            if (item == null) return;
            NavigationParameters navigationParams = new NavigationParameters
            {
                { "SelectedLoyalty", item }
            };

            LoggingManager.Current.AddActionBreadcrumb("Loyalty Detail");

            await NavigationHandler.NavigateToPageAsync(NavigationService, "LoyaltyDetailPage", navigationParams);
        }

        private async void addLoyaltyAction()
        {
            LoggingManager.Current.AddActionBreadcrumb("Loyalty Detail");
            // No parameters are passed, so the detail page opens without a selected entry.
            await NavigationHandler.NavigateToPageAsync(NavigationService, "LoyaltyDetailPage");
        }

        private async void deleteLoyaltyAction(UserLoyalty item)
        {
            if (item == null) return;

            // The dialog returns true only when the Yes button is chosen, and the method stops on
            // No.
            bool mustDelete = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.DeleteThisLoyalty), LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));

            if (!mustDelete)
            {
                return;
            }

            ChangeContentStatus(LoadingStatus.Loading);

            var saveResponse = await _myProfileRepository.DeleteUserLoyalty(item.Id);

            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), saveResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                // On failure the same entries are wrapped in a new collection, so the binding
                // receives a new instance and redraws the unchanged list.
                LoyaltyList = new ObservableCollection<UserLoyalty>(LoyaltyList);
                return;
            }

            LogAnalyticsEvent("Profile-LoyaltyCard-Delete");

            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.DeletedSuccessfully), LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // The reload uses the Loading status rather than PullToRefresh, and it brings a list
            // without the deleted entry.
            await refreshListAction(LoadingStatus.Loading);
        }

        private async Task setPickerValues()
        {
            // The list is loaded again only when the navigation parameters contain
            // "RefreshLoyaltyList". Otherwise the current list stays as it is.
            if (NavigationParameters.ContainsKey("RefreshLoyaltyList"))
                if (NavigationParameters.ContainsKey("RefreshLoyaltyList"))
                    await viewSetup();
        }

        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The base handling runs first, and the refresh check then reads NavigationParameters.
            base.OnNavigatedTo(parameters);
            await setPickerValues();
        }
    }
}
