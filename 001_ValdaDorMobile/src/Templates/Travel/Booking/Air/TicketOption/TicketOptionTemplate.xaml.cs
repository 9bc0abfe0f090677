/*
 * A bordered view built from compiled XAML whose LegsList renders each item with a template from
 * one LegTemplate that is given the list and this view.
 */
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketOptionTemplate : SfBorder
    {
        public TicketOptionTemplate()
        {
            InitializeComponent();
            // This runs after InitializeComponent, which creates LegsList; LoadDataTemplate is
            // passed as a factory that Xamarin.Forms calls to build each item's view.
            LegsList.ItemTemplate = new DataTemplate(new LegTemplate { parentValues = new object[] { LegsList, this } }.LoadDataTemplate);
        }
    }
}
