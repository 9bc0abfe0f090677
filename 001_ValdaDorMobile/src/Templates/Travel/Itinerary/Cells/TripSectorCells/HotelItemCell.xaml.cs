/*
 * Lays out a hotel entry in a trip itinerary and, when a label is tapped, shows a one-second toast
 * in white text on a charcoal rounded background, with colors looked up by key from the resource
 * dictionary.
 */
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelItemCell : StackLayout
    {
        public HotelItemCell()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            var labelRef = sender as Label;
            // Any sender that is not a Label is ignored, because the toast is shown from the
            // tapped label.
            if (labelRef == null)
                return;

            var toastOptions = new ToastOptions
            {
                MessageOptions = new MessageOptions
                {
                    Message = "Confirmation Number Copied",
                    Foreground = Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.White"),
                    Padding = new Thickness(20, 0, 20, 0)
                },

                BackgroundColor = Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                CornerRadius = 10,
                Duration = TimeSpan.FromSeconds(1)
            };

            // The toast task is not awaited, so the handler returns while the toast is still
            // showing.
            labelRef.DisplayToastAsync(toastOptions);
        }
    }
}
