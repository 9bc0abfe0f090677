/*
 * Shows a card for one air entry in an itinerary carousel. Its only behaviour is that tapping a
 * label shows a short toast on that label, styled with colours from the app's resources.
 */
using Syncfusion.XForms.Cards;
using System;
using ValdaDor.Mobile.Platform.Models.Helpers;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Carousel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirCarouselItem : SfCardView
    {
        public AirCarouselItem ()
        {
            InitializeComponent ();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // Only a Label sender is handled. For any other sender the cast yields null and the
            // tap does nothing.
            var labelAttribute = sender as Label;

            if (labelAttribute != null)
            {
                // The colours are looked up by resource key on every tap, and the toast lasts one
                // second.
                var toastOptions = new ToastOptions
                {
                    MessageOptions = new MessageOptions
                    {
                        Message = "Confirmation Number Copied",
                        Foreground = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.White"),
                        Padding = new Thickness(20, 0)
                    },
                    BackgroundColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                    CornerRadius = new Thickness(10),
                    Duration = TimeSpan.FromSeconds(1)
                };

                // The call is not awaited, so the handler returns while the toast is still
                // showing.
                labelAttribute.DisplayToastAsync(toastOptions);
            }
        }
    }
}
