using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    /// <summary>
    /// Receipt Detail Page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptDetailPage : ValdaDorPageBase<ReceiptDetailViewModel>
    {
        public ReceiptDetailPage()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc/>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribes on every appearance and never unsubscribes here, so each return to this
            // page adds another handler, and one IsFormValid change can run FocusOnError several
            // times.
            ViewModel.PropertyChanged += async (sender, e) =>
            {
                if (string.Equals(e.PropertyName, nameof(ViewModel.IsFormValid)))
                {
                    // Focus moves only when the form turns invalid while idle, leaving focus alone
                    // during busy work.
                    if (!this.ViewModel.IsFormValid && !this.ViewModel.IsBusy)
                    {
                        await this.FocusOnError();
                    }
                }
            };
        }
    }
}
