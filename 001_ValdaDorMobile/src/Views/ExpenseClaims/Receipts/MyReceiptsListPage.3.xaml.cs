/*
 * Handles taps on a receipt card, turning it from its front grid to its back frame and back again.
 * Each handler finds the opposite face by name through the tapped view's parent, then awaits flip
 * with the tapped view first and the face to show second.
 */
using System;
using Prism.Commands;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ImageEditor;
using Syncfusion.ListView.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using ValdaDor.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyReceiptsListPage : ValdaDorPageBase<MyReceiptsListViewModel>
    {
        public MyReceiptsListPage()
        {
            InitializeComponent();
        }

        private async void FlipphysicalreceiptFrontview_Tapped(object sender, EventArgs e)
        {
            if (sender is Grid receiptFrontviewGrid)
            {
                // The back frame is looked up by name from the grid's parent; if it isn't found,
                // the tap does nothing.
                var backReceiptView = receiptFrontviewGrid.Parent.FindByName<Frame>("BackReceiptView");

                if (receiptFrontviewGrid != null && backReceiptView != null)
                {
                    // The back face is set hidden before the flip begins.
                    if (backReceiptView.IsVisible) backReceiptView.IsVisible = false;
                    await flip(receiptFrontviewGrid, backReceiptView);
                }
            }
        }

        async void FlipphysicalreceiptBackview_Tapped(System.Object sender, System.EventArgs e)
        {
            if (sender is Frame receiptBackviewFrame)
            {
                // Unlike the front handler, the front grid's visibility is left as it is before
                // flipping.
                var frontReceiptGrid = receiptBackviewFrame.Parent.FindByName<Grid>("FrontReceiptView");

                if (frontReceiptGrid != null && receiptBackviewFrame != null)
                {
                    await flip(receiptBackviewFrame, frontReceiptGrid);
                }
            }
        }
    }
}
