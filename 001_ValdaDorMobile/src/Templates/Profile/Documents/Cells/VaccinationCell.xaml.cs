/*
 * Code-behind for a Xamarin.Forms ViewCell whose XAML layout is compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ValdaDor.Mobile.Templates.Profile.Documents.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VaccinationCell : ViewCell
    {
        public VaccinationCell()
        {
            // Builds the views declared in XAML; without this call the cell stays empty.
            InitializeComponent();
        }
    }
}
