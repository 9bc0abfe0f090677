/*
 * Defines an itinerary carousel card, a Syncfusion card view whose layout comes entirely from its
 * compiled XAML markup.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Services.Abstractions.Localization;
using ValdaDor.Mobile.Platform.Services.Abstractions;
using Prism.Ioc;
using Prism.Unity;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Carousel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirCarouselItem : Syncfusion.XForms.Cards.SfCardView
    {
        public AirCarouselItem()
        {
            // Builds the child views declared in the paired XAML; without this call the card would
            // render empty.
            InitializeComponent();
        }
    }
}
