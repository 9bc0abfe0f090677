/*
 * Loads this credit card list page's XAML at runtime and binds the element named "CreditCardList"
 * to a field.
 */
using ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.CreditCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardListPage : Platform.Base.View.ValdaDorPageBase<CreditCardListViewModel>
    {
        /// <summary>
        /// Null until the page's XAML has been loaded and the name looked up.
        /// </summary>
        private Platform.Base.View.ValdaDorPageBase<CreditCardListViewModel> CreditCardList;

        void __InitComponentRuntime() {
            // Builds the page's visual tree from the XAML tied to this page type, which registers
            // named elements.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::ValdaDor.Mobile.Views.Profile.CreditCard.CreditCardListPage));
            // Has to run after the load, because the "CreditCardList" name only exists in the
            // page's name scope once the XAML is loaded.
            CreditCardList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ValdaDor.Mobile.Platform.Base.View.ValdaDorPageBase<global::ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard.CreditCardListViewModel>>(this, "CreditCardList");
        }
    }
}
