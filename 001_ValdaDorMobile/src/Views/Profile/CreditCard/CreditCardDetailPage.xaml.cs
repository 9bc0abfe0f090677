using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard;
using ValdaDor.Mobile.Platform.Base.View;
using Syncfusion.XForms.Buttons;

namespace ValdaDor.Mobile.Views.Profile.CreditCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardDetailPage : ValdaDorPageBase<CreditCardDetailViewModel>
    {
        /// <summary>
        /// Code-behind only builds the XAML; the bound view model type comes from the
        /// ValdaDorPageBase generic argument, so page logic belongs in CreditCardDetailViewModel.
        /// </summary>
        public CreditCardDetailPage()
        {
            // Must run first in the constructor; named XAML elements are null until it completes.
            InitializeComponent();
        }
    }
}
