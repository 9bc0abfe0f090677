/*
 * Checks the permission helpers of the view-model base. The test sets permission statuses through
 * Permissions, and a dialog service records every alert message and answers confirmations with
 * Accept. CheckDevicePermission returns true with no dialog when the permission is granted. When
 * it is refused, the check shows the localized message for the given key and opens the app
 * settings only if the user accepts. The storage check needs both reading and writing, and the
 * finally block restores the default statuses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Services;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Services.Localization;
using Xamarin.Essentials;
using Xunit;

namespace ValdaDor.Mobile.Tests.Platform
{
    public class PermissionViewModelTests
    {
        /// <summary>
        /// Records the message of both alert forms; the two-button form answers with Accept, which
        /// starts false, so the first refusal is declined.
        /// </summary>
        private sealed class AnsweringDialogs : IPageDialogService
        {
            public bool Accept { get; set; }
            public List<string> Messages { get; } = new List<string>();

            public Task DisplayAlertAsync(string title, string message, string cancelButton)
            {
                Messages.Add(message);
                return Task.CompletedTask;
            }

            public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            {
                Messages.Add(message);
                return Task.FromResult(Accept);
            }

            /// <summary>
            /// Action sheets complete at once and are not recorded.
            /// </summary>
            public Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons) => Task.CompletedTask;
        }

        private sealed class PermissionScreen : ValdaDorPermissionViewModelBase
        {
            public PermissionScreen(IPageDialogService dialogs) : base(null, dialogs)
            {
            }

            public override void SetPageTitle(string pageTitle = "")
            {
                PageTitle = pageTitle;
            }
        }

        [Fact]
        public async Task A_refused_permission_is_explained_and_the_settings_are_offered()
        {
            try
            {
                // Starts from the default statuses, under which the camera counts as granted, as
                // the first check shows.
                Permissions.ResetStatuses();
                var dialogs = new AnsweringDialogs();
                var screen = new PermissionScreen(dialogs);

                // Granted: nothing is asked or shown.
                Assert.True(await screen.CheckDevicePermission(new Permissions.Camera(), LocalizationKey.CameraPermissionRequired));
                Assert.Empty(dialogs.Messages);

                // Refused and the user declines the settings.
                Permissions.SetStatus<Permissions.Camera>(PermissionStatus.Denied);
                // Taken before the refusals, so only the openings caused by this test are
                // measured.
                var settingsShown = AppInfo.SettingsUIShownCount;
                Assert.False(await screen.CheckDevicePermission(new Permissions.Camera(), LocalizationKey.CameraPermissionRequired));
                Assert.Equal(new[] { LocalizationHelper.Localize(LocalizationKey.CameraPermissionRequired) }, dialogs.Messages);
                // The count is unchanged: declining the alert opens no settings.
                Assert.Equal(settingsShown, AppInfo.SettingsUIShownCount);

                // Refused and the user accepts: the app's settings open.
                dialogs.Accept = true;
                // Still false after accepting: opening the settings does not grant the permission.
                Assert.False(await screen.CheckDevicePermission(new Permissions.Camera(), LocalizationKey.CameraPermissionRequired));
                Assert.True(AppInfo.SettingsUIShownCount > settingsShown);

                // Storage needs both reading and writing.
                Permissions.SetStatus<Permissions.StorageWrite>(PermissionStatus.Denied);
                dialogs.Accept = false;
                // With writing refused, the storage check fails even though reading keeps its
                // default; location, left at its default, passes.
                Assert.False(await screen.CheckStoragePermissions());
                Assert.True(await screen.CheckLocationWhenInUsePermissions());
            }
            finally
            {
                // Runs even when an assertion fails, so the refused camera and storage statuses do
                // not carry over into later tests.
                Permissions.ResetStatuses();
            }
        }
    }
}
