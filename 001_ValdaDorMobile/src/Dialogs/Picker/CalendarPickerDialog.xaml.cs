/*
 * Code-behind for a Frame whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Picker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPickerDialog : Frame
    {
        public CalendarPickerDialog()
        {
            // Builds the child elements declared in XAML; named XAML elements are null before this
            // call.
            InitializeComponent();
        }
    }
}
