/*
 * Lets the user add a new car or edit or delete an existing one. When the view is created, a
 * `UserCar` passed under "SelectedCar" puts the page in edit mode and fills the shared
 * `UserCarContext`; without one, the page opens empty in add mode. The Make, Model, Colour and
 * RegistrationNumber properties read and write that context's fields directly, so saving validates
 * and sends the same object the form edits. After a successful save or delete, the page goes back
 * with "RefreshCarList" set to true, and the list page uses that flag to reload.
 */
using Plugin.PushNotification;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Car
{
	public class CarDetailViewModel : ValdaDorViewModelBase
	{
		private readonly IMyProfileRepository _myProfileRepository;
		/// <summary>
		/// Created once per view model and shared by every bindable property, by `Validate` in
		/// save, and by `Id` in delete.
		/// </summary>
		private readonly UserCarContext _context;

		/// <summary>
		/// Becomes true only when a car arrived through navigation, and it picks the analytics
		/// event name on save.
		/// </summary>
		private bool _isEditing;

		public CarDetailViewModel(INavigationService navigationService,
			IPageDialogService pageDialogService,
			IMyProfileRepository myProfileRepository)
			: base(navigationService, pageDialogService)
		{
			_myProfileRepository = myProfileRepository;
			_context = new UserCarContext();

			// Both commands run async void actions, so `Execute` returns before the repository
			// call and dialogs finish.
			SaveCarClickCommand = new DelegateCommand(saveCarAction);
			DeleteCarClickCommand = new DelegateCommand(deleteCarAction);
		}

		protected override async Task OnViewCreated()
		{
			await viewSetup();
		}

		#region Setup
		/// <summary>
		/// Copies the passed car into the existing context instead of replacing it, so the
		/// properties that read context fields now return the car's values.
		/// </summary>
		private void setupDefaultContext(UserCar car)
		{
			_context.SetCar(car);
		}

		/// <summary>
		/// Nothing here is awaited, so it returns a completed task. The pattern match checks both
		/// the key and the type, so a non-`UserCar` value under "SelectedCar" leads to the add
		/// branch.
		/// </summary>
		private Task viewSetup()
		{
			if (NavigationParameters.ContainsKey("SelectedCar") &&
				NavigationParameters["SelectedCar"] is UserCar profile)
			{
				IsEditing = true;

				SetPageTitle("Edit Car");
				ChangeContentStatus(LoadingStatus.Loading);
				setupDefaultContext(profile);
				ChangeContentStatus(LoadingStatus.ShowContent);

				return Task.FromResult(0);
			}
			else
			{
				SetPageTitle("Add Car");
				ChangeContentStatus(LoadingStatus.ShowContent);
				return Task.FromResult(0);
			}
		}

		/// <summary>
		/// A null or empty title gives an empty `PageTitle` rather than a default.
		/// </summary>
		public override void SetPageTitle(string pageTitle = "")
		{
			if (string.IsNullOrEmpty(pageTitle))
			{
				PageTitle = "";
			}
			else
				PageTitle = pageTitle;
		}

		#endregion

		#region BindableProperties
		public ValidatableObject<string> Make
		{
			get { return _context.Make; }
			// The context field is passed by ref, so `SetProperty` assigns the new
			// `ValidatableObject` into the context itself.
			set { SetProperty(ref _context.Make, value); }
		}

		public ValidatableObject<string> Model
		{
			get { return _context.Model; }
			set { SetProperty(ref _context.Model, value); }
		}

		public ValidatableObject<string> Colour
		{
			get { return _context.Colour; }
			set { SetProperty(ref _context.Colour, value); }
		}

		public ValidatableObject<string> RegistrationNumber
		{
			get { return _context.RegistrationNumber; }
			set { SetProperty(ref _context.RegistrationNumber, value); }
		}

		public bool IsEditing
		{
			get { return _isEditing; }
			set
			{
				SetProperty(ref _isEditing, value);
			}
		}
		#endregion

		#region Commands
		public DelegateCommand SaveCarClickCommand { get; }
		public DelegateCommand DeleteCarClickCommand { get; }
		#endregion

		#region Actions

		/// <summary>
		/// Returns without changing loading status when validation fails, so the form stays as the
		/// user left it.
		/// </summary>
		private async void saveCarAction()
		{
			if (!_context.Validate())
				return;

			ChangeContentStatus(LoadingStatus.Loading);

			var saveResponse = await _myProfileRepository.SaveUserCar(_context);
			// On failure, the repository's message is shown and content is restored, so the user
			// stays on the page and can retry.
			if (saveResponse.HasFailed)
			{
				await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), saveResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.Dismiss));
				ChangeContentStatus(LoadingStatus.ShowContent);
				return;
			}

			// For example, saving a car opened from the list logs "Profile-Car-Save", and saving a
			// blank form logs "Profile-Car-Add".
			LogAnalyticsEvent(IsEditing ? "Profile-Car-Save" : "Profile-Car-Add");

			await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully), LocalizationHelper.Localize(LocalizationKey.Dismiss));
			ChangeContentStatus(LoadingStatus.ShowContent);

			LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Car");
			// The list page sees "RefreshCarList" when navigated back to and reruns its full load.
			var navigationParams = new NavigationParameters();
			navigationParams.Add("RefreshCarList", true);
			await NavigationService.GoBackAsync(navigationParams);
		}

		/// <summary>
		/// Deletes the car whose `Id` is held in the context, which only a car passed in through
		/// navigation sets here.
		/// </summary>
		private async void deleteCarAction()
		{
			var mustDelete = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), LocalizationHelper.Localize(LocalizationKey.DeleteThisCar),
				LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));

			// Declining the confirmation returns before any status change or repository call.
			if (!mustDelete)
				return;

			ChangeContentStatus(LoadingStatus.Loading);

			// A failed delete leaves the user on the page with content shown. Success shows a
			// confirmation and then goes back.
			var saveResponse = await _myProfileRepository.DeleteUserCar(_context.Id);
			if (saveResponse.HasFailed)
			{
				await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), saveResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.Dismiss));
				ChangeContentStatus(LoadingStatus.ShowContent);
				return;
			}

			LogAnalyticsEvent("Profile-Car-Delete");

			await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), LocalizationHelper.Localize(LocalizationKey.DeletedSuccessfully), LocalizationHelper.Localize(LocalizationKey.Dismiss));

			LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Deleted Car");

			var navigationParams = new NavigationParameters();
			navigationParams.Add("RefreshCarList", true);
			await NavigationService.GoBackAsync(navigationParams);
		}

		#endregion
	}
}
