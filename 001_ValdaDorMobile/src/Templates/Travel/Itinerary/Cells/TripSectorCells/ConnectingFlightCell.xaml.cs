/*
 * Code-behind for a connecting-flight cell whose only behaviour is reacting to a tap on a label by
 * showing a short toast confirming that the confirmation number was copied.
 */
using System;
using ValdaDor.Mobile.Platform.Models.Helpers;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using TimeSpan = System.TimeSpan;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectingFlightCell
    {
        public ConnectingFlightCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Presumably wired to a tap gesture in the cell's XAML.
        /// </summary>
        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // Only a Label sender produces a toast; any other sender returns silently.
            if (sender is not Label label) return;

            // Toast colours come from resource keys at tap time, and the message stays for one
            // second.
            ToastOptions options = new()
            {
                MessageOptions = new MessageOptions
                {
                    Message = "Confirmation Number Copied",
                    Foreground = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.White"),
                    Padding = new Thickness(20, 0),
                },
                BackgroundColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                CornerRadius = new Thickness(10),
                Duration = TimeSpan.FromSeconds(1)
            };

            // The returned task is not awaited, so the handler finishes before the toast closes.
            label.DisplayToastAsync(options);
        }
    }
}
