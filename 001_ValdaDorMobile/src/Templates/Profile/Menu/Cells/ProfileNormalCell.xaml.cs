/*
 * Code-behind for a Syncfusion border whose content comes from its paired XAML, compiled at build
 * time.
 */
using Syncfusion.XForms.Border;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Profile.Menu.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileNormalCell : SfBorder
    {
        public ProfileNormalCell()
        {
            // Loads the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
