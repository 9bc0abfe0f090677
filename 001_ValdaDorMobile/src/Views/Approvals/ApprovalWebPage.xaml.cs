/*
 * Hosts the ApprovalView control, wires its toolbar buttons to back, forward and reload, and
 * routes data from the web content to the view model's HandleWebNotificationCommand through a
 * callback registered once the page is created.
 */
using System;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Web.Interfaces;
using ValdaDor.Mobile.Platform.ViewModels.Approvals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Approvals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApprovalWebPage : ValdaDorPageBase<ApprovalWebViewViewModel>
    {
        public ApprovalWebPage()
        {
            InitializeComponent();
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // The null-conditional drops incoming data if no view model is bound yet.
            ApprovalView.RegisterAction(data => ViewModel?.HandleWebNotificationCommand.Execute(data));
        }

        private void GoBack_OnClicked(object sender, EventArgs e)
        {
            // Pressing Back or Forward with no history in that direction does nothing.
            if (ApprovalView.CanGoBack)
                ApprovalView.GoBack();
        }

        private void GoForward_OnClicked(object sender, EventArgs e)
        {
            if (ApprovalView.CanGoForward)
                ApprovalView.GoForward();
        }

        private void Refresh_OnClicked(object sender, EventArgs e)
        {
            ApprovalView.Reload();
        }
    }
}
