/*
 * A StackLayout whose content is declared in its paired XAML file and compiled ahead of time; the
 * constructor only loads that markup.
 */
using ValdaDor.Mobile.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Services.Models.DataModels.Travel.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelItemCell : StackLayout
    {
        public HotelItemCell()
        {
            // Generated from the XAML; named elements are unset until it runs, so added setup must
            // follow it.
            InitializeComponent();
        }
    }
}
