using Syncfusion.XForms.TextInputLayout;
using System.Runtime.CompilerServices;
using ValdaDor.Mobile.Platform.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectingFlightCell : StackLayout
    {
    }
}
