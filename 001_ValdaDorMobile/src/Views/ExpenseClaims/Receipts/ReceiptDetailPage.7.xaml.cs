/*
 * Scrolls the receipt detail page to the first field the view model reports as invalid. When
 * FirstErrorName changes, the handler matches its value against view model property names,
 * animates PageScrollView to the matching control, and then clears the name.
 */
using System.ComponentModel;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    public partial class ReceiptDetailPage : ValdaDorPageBase<ReceiptDetailViewModel>
    {
        #region Event Handler

        /// <summary>
        /// As an async void event handler, any exception thrown after an await goes to the
        /// synchronization context rather than back to the code that raised the event.
        /// </summary>
        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.FirstErrorName))
            {
                string textBox = ViewModel.FirstErrorName;
                // Cases compare against nameof values, so a renamed view model property stays
                // matched; an unmatched or empty name scrolls nowhere.
                switch (textBox)
                {
                    case nameof(ViewModel.ExpenseCategory):
                        await PageScrollView.ScrollToAsync(ExpenseCategory, ScrollToPosition.MakeVisible, true);
                        break;
                    case nameof(ViewModel.FormOfPayment):
                        await PageScrollView.ScrollToAsync(FormOfPayment, ScrollToPosition.MakeVisible, true);
                        break;
                    case nameof(ViewModel.SupplierName):
                        await PageScrollView.ScrollToAsync(SupplierName, ScrollToPosition.MakeVisible, true);
                        break;
                    case nameof(ViewModel.Reason):
                        await PageScrollView.ScrollToAsync(Reason, ScrollToPosition.MakeVisible, true);
                        break;
                    case nameof(ViewModel.InvoiceNumber):
                        await PageScrollView.ScrollToAsync(InvoiceNumber, ScrollToPosition.MakeVisible, true);
                        break;
                    // Amount fields are centred instead of just made visible.
                    case nameof(ViewModel.ForeignAmount):
                        await PageScrollView.ScrollToAsync(ForeignAmount, ScrollToPosition.Center, true);
                        break;
                    case nameof(ViewModel.LocalAmount):
                        await PageScrollView.ScrollToAsync(LocalAmount, ScrollToPosition.Center, true);
                        break;
                    // MaxValue maps to the MaxValueError control rather than to an input with the
                    // same name.
                    case nameof(ViewModel.MaxValue):
                        await PageScrollView.ScrollToAsync(MaxValueError, ScrollToPosition.Center, true);
                        break;
                    default:
                        break;
                }
                // Runs only after the scroll completes; clearing lets the same field name trigger
                // a scroll again on a later validation.
                ViewModel.FirstErrorName = string.Empty;
            }
        }

        #endregion
    }
}
