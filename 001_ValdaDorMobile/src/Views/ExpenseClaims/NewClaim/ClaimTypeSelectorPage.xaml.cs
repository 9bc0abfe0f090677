/*
 * Code-behind for a XAML page compiled at build time, whose generic base page takes
 * ClaimTypeSelectorViewModel as its type argument.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimTypeSelectorPage : ValdaDorPageBase<ClaimTypeSelectorViewModel>
    {
        public ClaimTypeSelectorPage()
            : base()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
