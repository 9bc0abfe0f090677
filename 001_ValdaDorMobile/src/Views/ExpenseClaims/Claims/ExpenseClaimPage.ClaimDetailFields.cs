/*
 * Binds the supplier name, reason and invoice number inputs of the expense claim page to view
 * model properties through string binding paths. BindClaimDetailFields drives the setup: reason
 * and invoice number pass through BindValidatableField, and every field then reaches
 * BindFieldInput, which binds the entry text and validates it as it changes.
 */
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        private void BindClaimDetailFields()
        {
            // Supplier name gets only visibility and input bindings, with no error, hint or
            // editability bindings.
            SupplierName.SetBinding(VisualElement.IsVisibleProperty, "ExpenseCategory.Value.ShowSupplier");
            BindFieldInput(SupplierName, nameof(ExpenseClaimViewModel.SupplierName));

            BindValidatableField(Reason, nameof(ExpenseClaimViewModel.Reason), "ExpenseCategory.Value.ShowReason");
            BindValidatableField(InvoiceNumber, nameof(ExpenseClaimViewModel.InvoiceNumber), "ExpenseCategory.Value.ShowInvoiceNo");
        }

        private static void BindValidatableField(SfTextInputLayout field, string property, string visibilityPath)
        {
            // Joining the errors list with newlines shows each error on its own line.
            field.SetBinding(SfTextInputLayout.ErrorTextProperty,
                new Binding(property + ".Errors", converter: new ListToStringConverter { Separator = System.Environment.NewLine }));
            field.SetBinding(SfTextInputLayout.HasErrorProperty, property + ".HasErrors");
            field.SetBinding(SfTextInputLayout.HelperTextProperty, property + ".Instructions");
            field.SetBinding(SfTextInputLayout.HintProperty, property + ".Placeholder");
            field.SetBinding(VisualElement.IsEnabledProperty, nameof(ExpenseClaimViewModel.IsClaimEditable));
            field.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            BindFieldInput(field, property);
        }

        private static void BindFieldInput(SfTextInputLayout field, string property)
        {
            // A non-Entry input view gets no text or validation binding, though bindings set
            // before this call still apply.
            if (!(field.InputView is Entry entry))
            {
                return;
            }

            entry.SetBinding(Entry.TextProperty, property + ".Value");

            // Running the validation command on every TextChanged refreshes the errors as the user
            // types.
            var validation = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            validation.SetBinding(EventToCommandBehavior.CommandProperty, property + ".ValidationCommand");
            entry.Behaviors.Add(validation);
        }
    }
}
