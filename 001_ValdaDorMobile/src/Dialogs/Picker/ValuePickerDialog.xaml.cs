/*
 * Code-behind for a Frame whose content comes entirely from XAML compiled at build time.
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
            // Builds the elements declared in the paired XAML, so none exist before this call.
            InitializeComponent();
        }
    }
}
