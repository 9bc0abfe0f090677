using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReturnTicketSearchOptionTemplate : ContentView
	{
	}
}
