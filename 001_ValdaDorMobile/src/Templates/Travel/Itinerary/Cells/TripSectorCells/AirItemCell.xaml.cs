/*
 * Shows a flight item as a stack layout and, when its tap handler gets a label, a one-second toast
 * saying the confirmation number was copied.
 */
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirItemCell : StackLayout
    {
        public AirItemCell()
        {
            BuildFlightLayout();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // Taps from a sender that is not a Label are ignored, because the toast is anchored to
            // the tapped label.
            if (sender is Label label)
            {
                // Text and background colors are looked up by resource key.
                var copyScheduledNotification = new ToastOptions
                {
                    MessageOptions = new MessageOptions
                    {
                        Message = "Confirmation Number Copied",
                        Foreground = Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.White"),
                        Padding = new Thickness(20, 0)
                    },
                    BackgroundColor = Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                    CornerRadius = new Thickness(10),
                    Duration = TimeSpan.FromSeconds(1)
                };
                // The returned task is not awaited, so the handler returns while the toast is
                // still showing.
                label.DisplayToastAsync(copyScheduledNotification);
            }
        }
    }
}
