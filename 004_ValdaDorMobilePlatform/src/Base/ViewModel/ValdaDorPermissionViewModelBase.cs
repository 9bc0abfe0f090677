using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Services.Localization;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Platform.Base.ViewModel
{
    /// <summary>
    /// View model base for screens that need a device permission: it checks the permission, asks
    /// for it when it is not granted, and on refusal offers the app settings.
    /// </summary>
    public abstract class ValdaDorPermissionViewModelBase : ValdaDorViewModelBase
    {
        protected ValdaDorPermissionViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService)
            : base(navigationService, pageDialogService)
        {
        }

        /// <summary>
        /// True when the permission is granted, asking for it first if needed. When it is refused,
        /// the message is shown with the choice to open the app settings, and false is returned.
        /// </summary>
        public async Task<bool> CheckDevicePermission<TPermission>(TPermission permission, LocalizationKey settingsMessage)
            where TPermission : Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status == PermissionStatus.Granted) return true;

            status = await permission.RequestAsync();
            if (status == PermissionStatus.Granted) return true;

            var openSettings = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.PermissionsRequired),
                LocalizationHelper.Localize(settingsMessage), LocalizationHelper.Localize(LocalizationKey.OpenSettings),
                LocalizationHelper.Localize(LocalizationKey.Cancel));

            if (openSettings)
                AppInfo.ShowSettingsUI();

            return false;
        }

        /// <summary>
        /// Reading and writing storage are both needed to open and save attachments.
        /// </summary>
        public async Task<bool> CheckStoragePermissions()
        {
            return await CheckDevicePermission(new Permissions.StorageRead(), LocalizationKey.StoragePermissionRequired)
                   && await CheckDevicePermission(new Permissions.StorageWrite(), LocalizationKey.StoragePermissionRequired);
        }

        public Task<bool> CheckLocationWhenInUsePermissions()
        {
            return CheckDevicePermission(new Permissions.LocationWhenInUse(), LocalizationKey.LocationPermissionRequired);
        }
    }
}
