/*
 * Connects three SfTextInputLayout fields on the receipt page to per-field view-model properties:
 * error state, helper text, hint and visibility. For Reason and InvoiceNumber, BindInput also ties
 * the inner input's text to the field's value and runs the field's validation command on each text
 * change. All paths are relative, so they resolve against the page's current BindingContext.
 */
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    public partial class ReceiptDetailPage : ValdaDorPageBase<ReceiptDetailViewModel>
    {
        private void ApplyFieldBindings()
        {
            Reason.SetBinding(SfTextInputLayout.HasErrorProperty, "Reason.HasErrors");
            Reason.SetBinding(SfTextInputLayout.HelperTextProperty, "Reason.Instructions");
            Reason.SetBinding(SfTextInputLayout.HintProperty, "Reason.Placeholder");
            // Visibility follows the selected expense category's ShowReason flag.
            Reason.SetBinding(IsVisibleProperty, "ExpenseCategory.Value.ShowReason");
            BindInput(Reason, "Reason");

            // The error list is joined with newlines, so two errors show as two lines.
            InvoiceNumber.SetBinding(SfTextInputLayout.ErrorTextProperty,
                new Binding("InvoiceNumber.Errors", converter: new ListToStringConverter { Separator = "\n" }));
            InvoiceNumber.SetBinding(SfTextInputLayout.HasErrorProperty, "InvoiceNumber.HasErrors");
            InvoiceNumber.SetBinding(SfTextInputLayout.HelperTextProperty, "InvoiceNumber.Instructions");
            InvoiceNumber.SetBinding(SfTextInputLayout.HintProperty, "InvoiceNumber.Placeholder");
            InvoiceNumber.SetBinding(IsVisibleProperty, "ExpenseCategory.Value.ShowInvoiceNo");
            BindInput(InvoiceNumber, "InvoiceNumber");

            ForeignAmount.SetBinding(SfTextInputLayout.ErrorTextProperty,
                new Binding("ForeignAmount.Errors", converter: new ListToStringConverter { Separator = "\n" }));
            ForeignAmount.SetBinding(SfTextInputLayout.HasErrorProperty, "ForeignAmount.HasErrors");
            ForeignAmount.SetBinding(SfTextInputLayout.HelperTextProperty, "ForeignAmount.Instructions");
            ForeignAmount.SetBinding(SfTextInputLayout.HintProperty, "ForeignAmount.Placeholder");
            // ForeignAmount's visibility follows IsForeignCurrency instead of a category flag.
            ForeignAmount.SetBinding(IsVisibleProperty, "IsForeignCurrency");
        }

        private static void BindInput(SfTextInputLayout layout, string path)
        {
            var input = layout.InputView;
            // With no InputView, neither the text binding nor the validation behavior is added.
            if (input == null)
                return;

            // For example, path "Reason" binds to "Reason.Value".
            input.SetBinding(Xamarin.Forms.InputView.TextProperty, path + ".Value");

            var validation = new EventToCommandBehavior { EventName = "TextChanged" };
            validation.SetBinding(EventToCommandBehavior.CommandProperty, path + ".ValidationCommand");
            input.Behaviors.Add(validation);
        }
    }
}
