/*
 * Holds the push notification groups for a notification menu and the group currently selected.
 * Validation never fails here.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Notifications
{
    public class NotificationMenuContext : BaseModelContext
    {
        public ObservableCollection<PushNotificationGroup> PushMessageGroups;
        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            return true;
        }
        
        public PushNotificationGroup SelectedPushMessageGroup;

        /// <summary>
        /// Both fields are non-null after construction: the selection starts as an empty group and
        /// setupProperties swaps the null list for an empty collection.
        /// </summary>
        public NotificationMenuContext()
        {
            PushMessageGroups = null;
            SelectedPushMessageGroup = new PushNotificationGroup();
            setupProperties();
        }

        private void setupProperties()
        {
            PushMessageGroups = new ObservableCollection<PushNotificationGroup>();
        }
    }
}
