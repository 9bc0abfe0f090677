/*
 * Builds the template's contents by parsing its XAML at runtime onto this border instance.
 */
using Syncfusion.XForms.Border;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketOption
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TicketOptionTemplate : SfBorder
	{
		private void __InitComponentRuntime()
		{
			// The type argument selects which XAML resource gets loaded into this object.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(TicketOptionTemplate));
		}
	}
}
