/*
 * Code-behind for a XAML page, compiled at build time, whose base class is parameterized by the
 * credit-card list view model.
 */
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard;

namespace ValdaDor.Mobile.Views.Profile.CreditCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardListPage : ValdaDorPageBase<CreditCardListViewModel>
    {
        public CreditCardListPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
