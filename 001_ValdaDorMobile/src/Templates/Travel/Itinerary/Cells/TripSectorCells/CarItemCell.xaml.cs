using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarItemCell : StackLayout
    {
    }
}
