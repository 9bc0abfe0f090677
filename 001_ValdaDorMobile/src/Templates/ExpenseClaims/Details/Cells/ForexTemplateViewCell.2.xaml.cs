/*
 * A Xamarin.Forms list cell whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForexTemplateViewCell : ViewCell
    {
        public ForexTemplateViewCell()
        {
            // Builds the XAML-declared views, which don't exist until this runs.
            InitializeComponent();
        }
    }
}
