/*
 * Code-behind for a compiled-XAML Xamarin.Forms cell whose constructor only builds its
 * markup-defined view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDocumentCell
    {
        public TripDocumentCell()
        {            
            // Named XAML elements stay null until this call assigns them.
            InitializeComponent();            
        }

    }
}
