/*
 * A list cell whose layout and bindings come from its paired XAML, compiled at build time, with no
 * added behavior in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models;
using ValdaDor.Mobile.Platform.Converters.General;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;

namespace ValdaDor.Mobile.Templates.Profile.Documents.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralDocumentCell : ViewCell
    {
        public GeneralDocumentCell()
        {
            // Builds the cell's visual tree from the XAML, so any element named there can only be
            // used after this call returns.
            InitializeComponent();
        }
    }
}
