using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Notifications;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Notification
{
    /// <summary>
    /// Lists the push notifications grouped by category; tapping a group opens its messages.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationGroupPage : ValdaDorPageBase<NotificationGroupedViewModel>
    {
        public NotificationGroupPage()
        {
            InitializeComponent();
        }
    }
}
