/*
 * Handles a tap raised by a Label inside this card by showing a short toast over that label, with
 * colours looked up from the app's resource dictionary by key.
 */
using Syncfusion.XForms.Cards;
using ValdaDor.Mobile.Platform.Models.Helpers;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Carousel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferCarouselItem : SfCardView
    {
        private void TapGestureRecognizer_OnTapped(object sender, System.EventArgs e)
        {
            // Only a Label sender shows the toast; taps from any other element type fall through
            // and do nothing.
            if (sender is Label label)
            {
                // The toast lasts one second, with 20 units of horizontal padding around the text
                // and corners rounded by 10 units.
                ToastOptions toastOptions = new ToastOptions()
                {
                    MessageOptions = new MessageOptions()
                    {
                        Message = "Confirmation Number Copied",
                        Foreground = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.White"),
                        Padding = new Thickness(20, 0)
                    },
                    BackgroundColor = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                    CornerRadius = new Thickness(10),
                    Duration = System.TimeSpan.FromSeconds(1)
                };

                label.DisplayToastAsync(toastOptions);
            }
        }
    }
}
