/*
 * Builds the dialog by loading its XAML layout, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Picker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValuePickerDialog
    {
        public ValuePickerDialog()
        {
            // Creates the XAML-declared controls; nothing else can use them before this runs.
            InitializeComponent();
        }
    }
}
