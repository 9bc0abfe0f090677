/*
 * Code-behind for a Syncfusion bordered cell whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.XForms.Border;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripOverviewCell : SfBorder
    {
        public TripOverviewCell()
        {
            // Loads the XAML-declared content; without this call the border shows nothing.
            InitializeComponent();
        }
    }
}
