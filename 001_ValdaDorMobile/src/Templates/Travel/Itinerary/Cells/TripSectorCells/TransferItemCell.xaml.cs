/*
 * Code-behind for a layout cell whose tap handler shows a one-second toast saying a confirmation
 * number was copied, styled with colours from the app's resource dictionary.
 */
using System;

using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.UI.Views.Options;

using ValdaDor.Mobile.Platform.Models.Helpers;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferItemCell : Xamarin.Forms.StackLayout
    {
        public TransferItemCell()
        {
            // Builds the child views declared in the companion XAML, which is compiled ahead of
            // time as the XamlCompilation attribute requests.
            InitializeComponent();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // Only a Label sender gets a toast, because the toast is displayed from that view;
            // taps from any other sender are ignored.
            if(!(sender is Xamarin.Forms.Label s))
                return;

            // Text and background colours are looked up by resource key rather than hard-coded.
            ToastOptions toastOptions = new ToastOptions
            {
                MessageOptions = new MessageOptions
                {
                    Message = "Confirmation Number Copied",
                    Foreground = ResourceDictionaryHelper.GetResourceValue<Xamarin.Forms.Color>("ValdaDor.Color.White"),
                    Padding = new Xamarin.Forms.Thickness(20, 0),
                },

                BackgroundColor = ResourceDictionaryHelper.GetResourceValue<Xamarin.Forms.Color>("ValdaDor.Color.Charcoal"),
                CornerRadius = new Xamarin.Forms.Thickness(10),
                Duration = TimeSpan.FromSeconds(1),
            };

            // The returned task is not awaited, so the handler returns while the toast is still
            // showing.
            s.DisplayToastAsync(toastOptions);
        }
    }
}
