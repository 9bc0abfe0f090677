/*
 * Code-behind whose paired XAML markup is compiled at build time and loaded when constructed.
 */
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimSummaryTemplate
    {
        public ClaimSummaryTemplate()
        {
            // Builds the elements declared in the XAML; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
