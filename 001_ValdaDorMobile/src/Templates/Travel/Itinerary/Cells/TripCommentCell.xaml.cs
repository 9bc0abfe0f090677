/*
 * Code-behind for a Syncfusion card view whose layout comes from compiled XAML, built once in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripCommentCell : Syncfusion.XForms.Cards.SfCardView
    {
        public TripCommentCell ()
        {
            // Builds the XAML-defined content, so fields for named XAML elements stay null until
            // this call returns.
            InitializeComponent();
        }
    }
}
