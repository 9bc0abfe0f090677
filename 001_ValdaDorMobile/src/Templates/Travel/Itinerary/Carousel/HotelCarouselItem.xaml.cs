/*
 * Hotel card shown in a travel itinerary carousel. The constructor loads its XAML layout, and a
 * tap handler shows a one-second styled toast on the label that was tapped.
 */
using Syncfusion.XForms.Cards;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using ValdaDor.Mobile.Platform.Models.Helpers;
using System;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Carousel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HotelCarouselItem : SfCardView
	{
        public HotelCarouselItem()
        {
            // Builds the visual tree declared in the paired XAML, which must happen before any of
            // its controls or gestures are used.
            InitializeComponent();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            var tappedLabel = sender as Label;
            // Taps from anything other than a Label are ignored, because the toast is displayed on
            // the label itself.
            if (tappedLabel == null) return;

            // Colors are looked up by shared resource keys so the toast follows the app's palette,
            // with 20 units of horizontal text padding.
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

            // The returned task is not awaited, so the handler returns at once while the toast is
            // showing.
            tappedLabel.DisplayToastAsync(toastOptions);
        }
    }
}
