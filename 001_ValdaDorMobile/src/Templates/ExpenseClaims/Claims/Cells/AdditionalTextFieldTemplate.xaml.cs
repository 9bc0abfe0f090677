/*
 * Code-behind for a XAML-compiled content view whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Claims.Cells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AdditionalTextFieldTemplate : ContentView
	{
		public AdditionalTextFieldTemplate ()
		{
			// Builds the view's children from the compiled XAML; named elements are unset before
			// this call.
			InitializeComponent ();
		}
	}
}
