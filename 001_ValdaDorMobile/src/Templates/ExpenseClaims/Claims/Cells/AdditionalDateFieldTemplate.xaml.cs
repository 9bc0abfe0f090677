/*
 * Code-behind for a XAML-compiled content view whose constructor only loads the markup-defined
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Claims.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdditionalDateFieldTemplate : ContentView
    {
        public AdditionalDateFieldTemplate()
        {
            // Builds the children declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
