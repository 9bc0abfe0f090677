/*
 * A Frame whose content is declared in XAML, compiled at build time and loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Picker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValuePickerDialog : Frame
    {
        public ValuePickerDialog()
        {
            // Builds the XAML-declared children, so named elements exist only after this call.
            InitializeComponent ();
        }
    }
}
