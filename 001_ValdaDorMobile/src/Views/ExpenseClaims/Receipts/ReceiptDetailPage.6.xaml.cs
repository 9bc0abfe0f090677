/*
 * Sets up the receipt detail page. After loading its XAML, it seeds the view model's exchange rate
 * with a fixed Australian dollar entry at rate 1.0. It then uses reflection to pass the exchange
 * rate search control to the editor's HideKeyboardWhenTappingExceptions property, and re-seeds the
 * rate whenever the binding context changes. Each time the page appears, the root view's
 * horizontal offset is reset to zero.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.UI.Views;
using System.Reflection;
using Syncfusion.XForms.Expander;

using ValdaDorBase = ValdaDor.Mobile.Platform.Base.View.ValdaDorPageBase<ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts.ReceiptDetailViewModel>;
using Xamarin.Essentials;

using ValdaDor.Mobile.Platform.Models.PlatformModels.Maps;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptDetailPage : ValdaDorBase
    {
        public ReceiptDetailPage()
        {
            InitializeComponent();

            // Seeded once here; the BindingContextChanged handler below repeats the same values
            // for each later binding context.
            ViewModel.ExchangeRate.Value = new Platform.Models.DataModels.Search.MasterExchangeRate()
            {
                CurrencyCode = "AUD",
                Description = "Australian dollar",
                RateMonth = "June 2019",
                Rate = 1.0M
            };

            const string hideKeyboardWhenTappingExceptionsProperty = "HideKeyboardWhenTappingExceptions";

            // GetProperty finds only public properties, but GetSetMethod(true) below also returns
            // a non-public setter.
            var hideKeyboardWhenTappingExceptionsPropertyInfo = 
                typeof(TextInputLayout).GetProperty(hideKeyboardWhenTappingExceptionsProperty);

            // If the property is absent, the constructor stops here and the BindingContextChanged
            // handler is never attached.
            if (hideKeyboardWhenTappingExceptionsPropertyInfo == null)
                return;

            // Set custom exceptions
            hideKeyboardWhenTappingExceptionsPropertyInfo.GetSetMethod(true).Invoke(ExchangeRateEditor, new[] { new[]
                {
                    this.ExchangeRateSearch
                }});

            this.BindingContextChanged += delegate
            {
                ViewModel.ExchangeRate.Value = new Platform.Models.DataModels.Search.MasterExchangeRate()
                {
                    CurrencyCode = "AUD",
                    Description = "Australian dollar",
                    RateMonth = "June 2019",
                    Rate = 1.0M
                };
            };
        }

        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clears any horizontal offset left on the root view, so the page shows in place each
            // time it appears.
            Root.TranslationX = 0;
        }
    }
}
