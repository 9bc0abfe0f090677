/*
 * A Xamarin.Forms list cell whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForexTemplateViewCell : Xamarin.Forms.ViewCell
    {
        public ForexTemplateViewCell()
        {
            // Builds the cell's XAML-declared content, which does not exist until this runs.
            InitializeComponent();
        }
    }
}
