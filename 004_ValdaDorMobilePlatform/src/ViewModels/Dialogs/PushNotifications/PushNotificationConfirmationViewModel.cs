/*
 * Shows a confirmation about a push notification that arrived before login, in a dialog that a
 * background tap doesn't dismiss. Its command closes the dialog and hands the caller a
 * RegisterForPushNotifications flag set to true.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.Dialogs.PushNotifications
{
    public class PushNotificationConfirmationViewModel : ValdaDorDialogViewModelBase
    {
        public PushNotificationConfirmationViewModel()
        {
            CloseOnBackgroundTap = false;
            UseBackgroundMask = true;
            RegisterForPushNotificationsClickCommand = new DelegateCommand(registerForPushNotificationsAction);
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // Opening parameters are ignored; the title is fixed and only the message is
            // localized.
            Title = "Push Notifications";
            Message = LocalizationHelper.Localize(LocalizationKey.PushNotificationReceivedBeforeLogin);
        }

        public DelegateCommand RegisterForPushNotificationsClickCommand { get; }

        /// <summary>
        /// Logs a breadcrumb before closing with the flag.
        /// </summary>
        private void registerForPushNotificationsAction()
        {
            LoggingManager.Current.AddActionBreadcrumb("App Menu - Home Navigation");
            var result = new DialogParameters
            {
                { "RegisterForPushNotifications", true }
            };
            CloseDialogAction(result);
        }
    }
}
