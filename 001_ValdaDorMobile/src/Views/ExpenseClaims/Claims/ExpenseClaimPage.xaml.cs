/*
 * Builds the page's XAML controls and, on the page's first appearance, subscribes to the view
 * model's property changes. Each change of IsAttachmentDragOver then animates thirteen named
 * controls to position (0, 0) within their parents, one after another.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    [XamlCompilation (XamlCompilationOptions.Compile)]

    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        /// <summary>
        /// Set on the first OnAppearing call and never cleared, so the view model handler is
        /// attached at most once.
        /// </summary>
        private bool _isViewModelWatched;

        public ExpenseClaimPage ()
        {
            // Creates the named controls that the handler later animates.
            InitializeComponent ();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is added on the first appearance only, so a return to the page adds
            // no second one.
            if (_isViewModelWatched)
                return;
            _isViewModelWatched = true;
            // The handler is async void, so whatever raises PropertyChanged does not wait for the
            // animations to finish.
            this.ViewModel.PropertyChanged += async (sender, e) =>
            {
                // The handler runs whether the value turns true or false.
                if (e.PropertyName == nameof(ExpenseClaimViewModel.IsAttachmentDragOver))
                {
                    // The calls are awaited in turn, so thirteen 250 ms animations take about 3.25
                    // seconds in all. Width and Height are read as each call starts, so only the
                    // position changes.
                    await ExpenseCategory.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, ExpenseCategory.Width, ExpenseCategory.Height), 250);
                    await FormOfPayment.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, FormOfPayment.Width, FormOfPayment.Height), 250);
                    await SupplierName.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, SupplierName.Width, SupplierName.Height), 250);
                    await Reason.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, Reason.Width, Reason.Height), 250);
                    await InvoiceNumber.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, InvoiceNumber.Width, InvoiceNumber.Height), 250);
                    await Quantity.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, Quantity.Width, Quantity.Height), 250);
                    await Rate.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, Rate.Width, Rate.Height), 250);
                    await ForeignAmount.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, ForeignAmount.Width, ForeignAmount.Height), 250);
                    await LocalAmount.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, LocalAmount.Width, LocalAmount.Height), 250);
                    await MaxValueError.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, MaxValueError.Width, MaxValueError.Height), 250);
                    await AdditionalFields.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, AdditionalFields.Width, AdditionalFields.Height), 250);
                    await HasDuplicateReceipt.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, HasDuplicateReceipt.Width, HasDuplicateReceipt.Height), 250);
                    await Attachments.LayoutTo(new Xamarin.Forms.Rectangle(0, 0, Attachments.Width, Attachments.Height), 250);
                }
            };
        }
    }
}
