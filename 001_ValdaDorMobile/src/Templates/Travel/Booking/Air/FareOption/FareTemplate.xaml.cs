/*
 * Code-behind for a compiled XAML view whose root is a Syncfusion SfBorder.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.FareOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FareTemplate : Syncfusion.XForms.Border.SfBorder
    {
        public FareTemplate()
        {
            // Builds the content declared in the XAML; without this call the border stays empty.
            InitializeComponent();
        }
    }
}
