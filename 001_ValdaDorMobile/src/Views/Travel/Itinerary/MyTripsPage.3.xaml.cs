using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Itinerary;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyTripsPage : ValdaDorPageBase<MyTripsViewModel>
{
}
