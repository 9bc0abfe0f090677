/*
 * Holds the push notifications listed in an inbox and the notification group the user picked,
 * which starts as an empty group rather than null. No validation rules exist, so Validate always
 * returns true.
 */
using Prism.Commands;
using Prism.Navigation;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals;
using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Models.Validation;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Notifications
{
    public class InboxContext : BaseModelContext
    {
        public ObservableCollection<PushNotification> PushMessageList = new ObservableCollection<PushNotification>();
        public PushNotificationGroup SelectedPushMessageGroup = new PushNotificationGroup();
        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            return true;
        }
    }
}
