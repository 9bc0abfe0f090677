/*
 * Code-behind for a Syncfusion card view whose layout comes from XAML compiled at build time.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

using Xamarin.Forms.Xaml;

using SyncfusionSfCardView = Syncfusion.XForms.Cards.SfCardView;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravellerInformationCell : SyncfusionSfCardView
    {
        public TravellerInformationCell()
        {
            // Builds the elements declared in the paired XAML; without this call the card has no
            // content.
            InitializeComponent();
        }
    }
}
