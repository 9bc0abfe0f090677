/*
 * Code-behind for a Xamarin.Forms page whose generic base class takes
 * NotificationDetailListViewModel as its type argument.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Notifications;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Notification
{
    public partial class NotificationDetailListPage : ValdaDorPageBase<NotificationDetailListViewModel>
    {
        public NotificationDetailListPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
