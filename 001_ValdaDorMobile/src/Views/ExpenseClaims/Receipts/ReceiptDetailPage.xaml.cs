/*
 * Code-behind for the receipt detail page. While the page is visible, it listens to its view
 * model's property changes. When IsFormValid is raised while the form is invalid and the view
 * model is not busy, it awaits FocusOnError.
 */
using System.ComponentModel;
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

            // Subscribes on every appearance and unsubscribes on disappearance, so only one
            // handler is attached while the page is shown.
            ViewModel.PropertyChanged += this.OnViewModelPropertyChanged;
        }

        /// <inheritdoc/>
        protected override void OnDisappearing()
        {
            ViewModel.PropertyChanged -= this.OnViewModelPropertyChanged;
            base.OnDisappearing();
        }

        /// <summary>
        /// The event handler signature requires async void, so whatever raises PropertyChanged does
        /// not wait for FocusOnError.
        /// </summary>
        private async void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(ViewModel.IsFormValid)))
            {
                // A change to a valid form does nothing, and focusing is skipped while the view
                // model is busy.
                if (!this.ViewModel.IsFormValid && !this.ViewModel.IsBusy)
                {
                    await this.FocusOnError();
                }
            }
        }
    }
}
