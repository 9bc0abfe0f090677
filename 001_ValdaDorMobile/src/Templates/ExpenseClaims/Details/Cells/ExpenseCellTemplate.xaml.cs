/*
 * Backs a StackLayout whose child views come from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseCellTemplate : StackLayout
    {
        public ExpenseCellTemplate()
        {
            // Builds the views declared in the markup; without this call the layout stays empty.
            InitializeComponent();
        }
    }
}
