/*
 * Code-behind for the credit card list page, whose only work is building its XAML layout, with the
 * view model type supplied through the base page's generic argument.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ViewModel = ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard.CreditCardListViewModel;

namespace ValdaDor.Mobile.Views.Profile.CreditCard
{
    public partial class CreditCardListPage : ValdaDorPageBase<ViewModel>
    {
        /// <summary>
        /// Binds to CreditCardListViewModel through ValdaDorPageBase's generic argument.
        /// </summary>
        public CreditCardListPage()
        {
            // Creates the controls declared in the matching XAML file, so named elements exist
            // only after this call.
            InitializeComponent();
        }
    }
}
