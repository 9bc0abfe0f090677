/*
 * Code-behind for a receipts list page that fades in an image whenever its Source changes, flips
 * between a list wrapper and an image wrapper by rotating around the Y axis, and caps list item
 * heights at 700.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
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
        private async void ReceiptImage_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Image.Source) && sender is Image img)
            {
                // Opacity is reset first so every new Source fades from invisible to full over 300
                // ms.
                img.Opacity = 0;
                await img.FadeTo(1, 300);
            }
        }

        async Task flip(VisualElement from, VisualElement to)
        {
            await from.RotateYTo(-90, 300, Easing.SpringIn);

            // The outgoing view ends edge-on at -90, so the incoming one starts edge-on at 90 and
            // turns to 0, and the visibility swap happens while both are edge-on.
            to.RotationY = 90;
            to.IsVisible = true;
            from.IsVisible = false;
            await to.RotateYTo(0, 300, Easing.SpringOut);
        }
        private async void flipToBack(object sender, EventArgs e)
        {
            await flip(styledListViewWrapper, receiptImageWrapper);
        }
        private async void flipToFront(object sender, EventArgs e)
        {
            await flip(receiptImageWrapper, styledListViewWrapper);
        }

        private void SfListView_OnQueryItemSize(object sender, Syncfusion.ListView.XForms.QueryItemSizeEventArgs e)
        {
            // A measured height of 900 becomes 700; 450 stays 450.
            e.ItemSize = e.ItemSize > 700d ? 700d : e.ItemSize;
            e.Handled = true;
        }
    }
}
