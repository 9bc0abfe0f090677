/*
 * Shows the user's saved addresses, loaded through the profile repository into a bindable
 * collection, and lets the user refresh the list, open or add an address, and delete one. The list
 * loads when the view is created, on pull-to-refresh, after a deletion, and on navigation that
 * carries a "RefreshAddressList" parameter. Every load follows the same rules: failure with no
 * cached data shows an error and an empty list, while failure with cached data shows a notice and
 * still displays that data. Each loaded address gets the delete command attached so its row can
 * trigger deletion, which asks for confirmation, calls the repository, then reloads.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;


namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Address
{
    public class AddressListViewModel : ValdaDorViewModelBase
    {
        #region setup
        private readonly IMyProfileRepository _myProfileRepository;

        /// <summary>
        /// Holds the backing field for AddressList; SetProperty writes into that field by
        /// reference, so the context is the single store for the list.
        /// </summary>
        private readonly UserAddressListContext _context;

        public AddressListViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository)
            : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            _context = new UserAddressListContext();
            // Pull-to-refresh passes the PullToRefresh status, while reloads after a deletion pass
            // Loading, so the caller decides which loading state is shown.
            RefreshListClickCommand = new DelegateCommand(async () => await refreshListAction(LoadingStatus.PullToRefresh));
            SelectedItemClickCommand = new DelegateCommand<UserAddress>(selectedItemAction);
            AddAddressClickCommand = new DelegateCommand(addAddressAction);
            DeleteAddressClickCommand = new DelegateCommand<UserAddress>(deleteAddressAction);
            // An empty title here falls through to the default "My Addresses" in SetPageTitle.
            setupDefaultContext();
        }

        protected override async Task OnViewCreated()
        {
            // The first load of the list happens once the view exists.
            await viewSetup();
        }

        private void setupDefaultContext()
        {
            SetPageTitle("");
        }

        private async Task viewSetup()
        {
            SetPageTitle("");
            ChangeContentStatus(LoadingStatus.Loading);
            var response = await _myProfileRepository.GetUserAddresses();
            // With no data to fall back on, the user sees the error, and the view gets an empty
            // list in the NoContent state before returning.
            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), response.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                AddressList = new ObservableCollection<UserAddress>();
                return;
            }

            // A failed call that still returned cached data only shows a notice, then continues
            // below so the cached addresses are displayed.
            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Notice), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // When the list comes back empty, AddressList is swapped for an empty one and the
            // content status changes to NoContent.
            if (response.Data.Any())
            {
                foreach (var car in response.Data)
                {
                    // Each address carries the view model's delete command, so a row bound to an
                    // address can invoke deletion with that address as the parameter.
                    car.DeleteCommand=DeleteAddressClickCommand;
                }

                // The collection is replaced rather than refilled, so the AddressList setter
                // raises a change notification on every load.
                AddressList = new ObservableCollection<UserAddress>(response.Data.ToList());
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            ChangeContentStatus(LoadingStatus.NoContent);
            AddressList = new ObservableCollection<UserAddress>();
        }

        /// <summary>
        /// A null or empty title falls back to the default; for example "" gives "My Addresses" and
        /// "Home" gives "Home".
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "My Addresses";
            }
            else
                PageTitle = pageTitle;
        }

        #endregion setup

        #region Commands
        public DelegateCommand RefreshListClickCommand { get; }
        public DelegateCommand<UserAddress> SelectedItemClickCommand { get; }

        public DelegateCommand AddAddressClickCommand { get; }

        public DelegateCommand<UserAddress> DeleteAddressClickCommand { get; }
        #endregion Commands

        #region actions
        /// <summary>
        /// Repeats the loading rules of viewSetup but leaves the title alone and shows the loading
        /// status the caller passes in.
        /// </summary>
        private async Task refreshListAction(LoadingStatus loadingStatus = LoadingStatus.PullToRefresh)
        {
            ChangeContentStatus(loadingStatus);
            var response = await _myProfileRepository.GetUserAddresses();
            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), response.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                AddressList = new ObservableCollection<UserAddress>();
                return;
            }

            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Notice), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            if (response.Data.Any())
            {
                foreach (var car in response.Data)
                {
                    car.DeleteCommand = DeleteAddressClickCommand;
                }
                AddressList = new ObservableCollection<UserAddress>(response.Data.ToList());
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            ChangeContentStatus(LoadingStatus.NoContent);
            AddressList = new ObservableCollection<UserAddress>();
        }


        private async void selectedItemAction(UserAddress item)
        {
            // Nothing is selected for a null item, so the guard returns without navigating.
            if (item == null) return;
            // The detail page receives the tapped address under the "SelectedAddress" key.
            var navigationParams = new NavigationParameters { { "SelectedAddress", item } };

            LoggingManager.Current.AddActionBreadcrumb("Selected Address");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "AddressDetailPage", navigationParams);
        }

        private async void addAddressAction()
        {
            LoggingManager.Current.AddActionBreadcrumb("Address Detail");
            // Adding uses the same detail page, but with no "SelectedAddress" parameter.
            await NavigationHandler.NavigateToPageAsync(NavigationService, "AddressDetailPage");
        }

        private async void deleteAddressAction(UserAddress item)
        {
            if (item == null) return;

            var mustDelete = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Notice),
                LocalizationHelper.Localize(LocalizationKey.DeleteThisAddress), LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));
            // Answering No leaves the list and its status untouched.
            if (!mustDelete)
            {
                return;
            }

            ChangeContentStatus(LoadingStatus.Loading);
            var saveResponse = await _myProfileRepository.DeleteUserAddress(item.Id);
            // On failure the list is unchanged, so after the error the status returns to
            // ShowContent instead of reloading.
            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), saveResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            LogAnalyticsEvent("Profile-Address-Delete");

            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.DeletedSuccessfully), LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // A successful delete reloads from the repository with the full Loading status, so the
            // removed address disappears only once the new data arrives.
            await refreshListAction(LoadingStatus.Loading);
        }
        #endregion actions

        #region Navigation

        /// <summary>
        /// Reloads the list only when the navigation parameters contain "RefreshAddressList";
        /// otherwise returning to this page keeps the current list.
        /// </summary>
        private async Task setPickerValues()
        {
            if (NavigationParameters.ContainsKey("RefreshAddressList"))
                if (NavigationParameters.ContainsKey("RefreshAddressList"))
                    await viewSetup();
        }

        public  override async void  OnNavigatedTo(INavigationParameters parameters)
        {
            // The base handler runs first, before the parameter check below.
            base.OnNavigatedTo(parameters);

            await setPickerValues();
        }
        #endregion Navigation

        #region View Properties

        public ObservableCollection<UserAddress> AddressList
        {
            get => _context.AddressList;
            set => SetProperty(ref _context.AddressList, value);
        }
        #endregion View Properties
    }
}
