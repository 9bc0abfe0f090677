/*
 * Shows the user's cars and sends taps to the car detail page. `viewSetup` loads the list when the
 * view is created and again when the detail page returns with "RefreshCarList".
 * `refreshListAction` repeats the same load for pull-to-refresh and after a delete. Both treat a
 * failure with no cached data as an error with an empty list, and a failure with cached data as a
 * warning that still shows the cached cars. Each loaded car gets `DeleteCarClickCommand`, so a row
 * can delete itself. Selecting a car opens the detail page with it under "SelectedCar", and adding
 * passes no parameters, which puts that page in add mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Prism.Services;
using Prism.Navigation;
using Prism.Commands;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Car
{
	public class CarListViewModel : ValdaDorViewModelBase
	{
		private readonly IMyProfileRepository _myProfileRepository;
		/// <summary>
		/// Holds the backing field for `CarList`, which is passed by ref to `SetProperty`.
		/// </summary>
		private readonly UserCarListContext _context;

		public CarListViewModel(INavigationService navigationService,
			IPageDialogService pageDialogService,
			IMyProfileRepository myProfileRepository)
			: base(navigationService, pageDialogService)
		{
			_myProfileRepository = myProfileRepository;
			_context = new UserCarListContext();

			// The lambda awaits the task, so pull-to-refresh uses the refresh indicator instead of
			// the full loading state.
			RefreshListClickCommand = new DelegateCommand(async () => await refreshListAction(LoadingStatus.PullToRefresh));
			SelectedItemClickCommand = new DelegateCommand<UserCar>(selectedItemAction);
			AddCarClickCommand = new DelegateCommand(addCarAction);
			DeleteCarClickCommand = new DelegateCommand<UserCar>(deleteCarAction);

			// The empty string makes `SetPageTitle` fall back to "My Cars".
			setupDefaultContext();
		}

		protected override async Task OnViewCreated()
		{
			await viewSetup();
		}

		#region Setup
		private void setupDefaultContext()
		{
			SetPageTitle("");
		}

		private async Task viewSetup()
		{
			SetPageTitle("");
			ChangeContentStatus(LoadingStatus.Loading);

			var response = await _myProfileRepository.GetUserCars();
			// With no cached data there is nothing to show, so the list is replaced with an empty
			// collection and the no-content state is shown.
			if (response.HasFailed && !response.HasCachedData)
			{
				await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.Dismiss));

				ChangeContentStatus(LoadingStatus.NoContent);
				CarList = new ObservableCollection<UserCar>();
				return;
			}

			// With cached data, the user is warned and the method falls through to show
			// `response.Data` as if the load had succeeded.
			if (response.HasFailed && response.HasCachedData)
				await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.Dismiss));

			if (response.Data.Any())
			{
				foreach (var car in response.Data)
				{
					// Each car carries the view model's delete command, so the delete button on a
					// row reaches `deleteCarAction` with that car.
					car.DeleteCommand = DeleteCarClickCommand;
				}

				// The collection is replaced, not changed item by item, so the `CarList` setter
				// raises its change through `SetProperty`.
				CarList = new ObservableCollection<UserCar>(response.Data);

				// An "Id" parameter opens that car's detail straight away. For example, Id 7 with
				// car 7 in the list navigates to it, and an Id not in the list leaves the page as
				// it is.
				if (NavigationParameters.TryGetValue("Id", out Int32 id))
				{
					var loyalty = CarList.FirstOrDefault(x => x.Id == id);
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
		/// A null or empty title gives the default "My Cars".
		/// </summary>
		public override void SetPageTitle(string pageTitle = "")
		{
			if (string.IsNullOrEmpty(pageTitle))
			{
				PageTitle = "My Cars";
			}
			else
				PageTitle = pageTitle;
		}
		#endregion

		#region BindableProperties
		public ObservableCollection<UserCar> CarList
		{
			get { return _context.CarList; }
			set { SetProperty(ref _context.CarList, value); }
		}
		#endregion

		#region Commands
		public DelegateCommand RefreshListClickCommand { get; }
		public DelegateCommand<UserCar> SelectedItemClickCommand { get; }
		public DelegateCommand AddCarClickCommand { get; }
		public DelegateCommand<UserCar> DeleteCarClickCommand { get; }
		#endregion

		#region Actions

		/// <summary>
		/// Performs the same load as `viewSetup`, but never opens a car from an "Id" parameter. The
		/// caller chooses the loading indicator.
		/// </summary>
		private async Task refreshListAction(LoadingStatus loadingStatus = LoadingStatus.PullToRefresh)
		{
			ChangeContentStatus(loadingStatus);

			var response = await _myProfileRepository.GetUserCars();
			if (response.HasFailed && !response.HasCachedData)
			{
				await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.Dismiss));

				ChangeContentStatus(LoadingStatus.NoContent);
				CarList = new ObservableCollection<UserCar>();
				return;
			}

			if (response.HasFailed && response.HasCachedData)
				await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.Dismiss));

			if (response.Data.Any())
			{
				foreach (var car in response.Data)
				{
					car.DeleteCommand = DeleteCarClickCommand;
				}

				CarList = new ObservableCollection<UserCar>(response.Data);
				ChangeContentStatus(LoadingStatus.ShowContent);
			}
			else
				ChangeContentStatus(LoadingStatus.NoContent);
		}

		/// <summary>
		/// A null selection is ignored.
		/// </summary>
		private async void selectedItemAction(UserCar item)
		{
			if (item == null)
				return;

			var navigationParams = new NavigationParameters
			{
				{ "SelectedCar", item }
			};

			LoggingManager.Current.AddActionBreadcrumb("Car Detail");
			await NavigationHandler.NavigateToPageAsync(NavigationService, "CarDetailPage", navigationParams, useModalNavigation: false);
		}

		private async void addCarAction()
		{
			LoggingManager.Current.AddActionBreadcrumb("Car Detail");
			// Passing null parameters leaves the detail page without "SelectedCar", so it opens in
			// add mode.
			await NavigationHandler.NavigateToPageAsync(NavigationService, "CarDetailPage", null, useModalNavigation: false);
		}

		/// <summary>
		/// Deletes a row directly from the list. A null item or a declined confirmation returns
		/// before any status change.
		/// </summary>
		private async void deleteCarAction(UserCar item)
		{
			if (item == null)
				return;

			var mustDelete = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), LocalizationHelper.Localize(LocalizationKey.DeleteThisCar),
				LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));

			if (!mustDelete)
			{
				return;
			}

			ChangeContentStatus(LoadingStatus.Loading);

			var saveResponse = await _myProfileRepository.DeleteUserCar(item.Id);
			if (saveResponse.HasFailed)
			{
				await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), saveResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.Dismiss));
				// On failure the current list stays on screen, because content is shown again
				// without reloading.
				ChangeContentStatus(LoadingStatus.ShowContent);
				return;
			}

			LogAnalyticsEvent("Profile-Car-Delete");

			await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), LocalizationHelper.Localize(LocalizationKey.DeletedSuccessfully), LocalizationHelper.Localize(LocalizationKey.Dismiss));
			// After a successful delete, the list reloads with the full loading state rather than
			// the pull-to-refresh indicator.
			await refreshListAction(LoadingStatus.Loading);
		}
		#endregion

		/// <summary>
		/// Reruns the full `viewSetup` when the navigation parameters carry "RefreshCarList", which
		/// the detail page sets after a save or delete.
		/// </summary>
		private async Task setPickerValues()
		{
			if (NavigationParameters.ContainsKey("RefreshCarList"))
				if (NavigationParameters.ContainsKey("RefreshCarList"))
					await viewSetup();
		}

		/// <summary>
		/// The base implementation runs first. After that, `setPickerValues` reads
		/// `NavigationParameters` rather than the `parameters` argument.
		/// </summary>
		public override async void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);
			await setPickerValues();
		}
	}
}
