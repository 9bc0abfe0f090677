/*
 * Code-behind for a carousel item template: tapping a label shows a brief toast with dark rounded
 * styling, built entirely from toast options and shown on that label.
 */
using System;
using ValdaDor.Mobile.Platform.ViewModels.General;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Carousel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarCarouselItem
    {
        public CarCarouselItem()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // Any sender that is not a Label returns without showing a toast, because the toast is
            // displayed through the label itself.
            if (!(sender is Label label)) return;

            var toastOptions = new ToastOptions()
            {
                MessageOptions = new MessageOptions()
                {
                    Message = "Confirmation Number Copied",
                    Foreground = Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.White"),
                    Padding = new Thickness(20, 0)
                },
                BackgroundColor = Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                CornerRadius = new Thickness(10),
                Duration = TimeSpan.FromSeconds(1)
            };

            // The toast lasts one second, as set by Duration above.
            label.DisplayToastAsync(toastOptions);
        }
    }
}
