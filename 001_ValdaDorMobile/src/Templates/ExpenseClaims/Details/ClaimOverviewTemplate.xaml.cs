/*
 * A StackLayout with compiled XAML whose only setup is one BuildOverviewLayout call in its
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimOverviewTemplate : StackLayout
    {
        public ClaimOverviewTemplate()
        {
            BuildOverviewLayout();
        }
    }
}
