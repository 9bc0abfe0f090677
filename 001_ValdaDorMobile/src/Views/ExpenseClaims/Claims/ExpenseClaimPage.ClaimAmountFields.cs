/*
 * Connects the claim page's invoice number, quantity and rate input layouts to view-model fields.
 * Each of the two numeric fields takes its error text, error flag, helper text, hint and value
 * from the matching field object. Its enabled state follows IsClaimEditable, and its visibility
 * follows the view model's Has… flags. For all three fields, the field's ValidationCommand runs
 * when its input loses focus.
 */
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        private void BindClaimAmountFields()
        {
            AddValidationBehavior(InvoiceNumber, "InvoiceNumber.ValidationCommand");

            // Only the first error is shown; HasErrors on the next line decides whether the error
            // state appears.
            Quantity.SetBinding(SfTextInputLayout.ErrorTextProperty, "Quantity.Errors[0]");
            Quantity.SetBinding(SfTextInputLayout.HasErrorProperty, "Quantity.HasErrors");
            Quantity.SetBinding(SfTextInputLayout.HelperTextProperty, "Quantity.Instructions");
            Quantity.SetBinding(SfTextInputLayout.HintProperty, "Quantity.Placeholder");
            Quantity.SetBinding(VisualElement.IsEnabledProperty, nameof(ExpenseClaimViewModel.IsClaimEditable));
            Quantity.SetBinding(VisualElement.IsVisibleProperty, nameof(ExpenseClaimViewModel.HasQuantityValue));
            // Value belongs to the SfNumericTextBox inside the layout, so this binding targets
            // InputView rather than the layout.
            Quantity.InputView.SetBinding(SfNumericTextBox.ValueProperty, "Quantity.Value");
            AddValidationBehavior(Quantity, "Quantity.ValidationCommand");

            Rate.SetBinding(VisualElement.IsVisibleProperty, nameof(ExpenseClaimViewModel.HasQuantityRate));
            Rate.SetBinding(SfTextInputLayout.ErrorTextProperty, "Rate.Errors[0]");
            Rate.SetBinding(SfTextInputLayout.HasErrorProperty, "Rate.HasErrors");
            Rate.SetBinding(SfTextInputLayout.HelperTextProperty, "Rate.Instructions");
            Rate.SetBinding(SfTextInputLayout.HintProperty, "Rate.Placeholder");
            Rate.SetBinding(VisualElement.IsEnabledProperty, nameof(ExpenseClaimViewModel.IsClaimEditable));
            Rate.InputView.SetBinding(SfNumericTextBox.ValueProperty, "Rate.Value");
            AddValidationBehavior(Rate, "Rate.ValidationCommand");
        }

        private static void AddValidationBehavior(SfTextInputLayout layout, string commandPath)
        {
            // A null layout, or one without an input view, gets no validation hook.
            if (layout?.InputView == null)
            {
                return;
            }

            // Validation fires when the field loses focus, not on every keystroke.
            var behavior = new EventToCommandBehavior { EventName = nameof(VisualElement.Unfocused) };
            // The dotted path reaches the field's command, as in "Rate.ValidationCommand".
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            layout.InputView.Behaviors.Add(behavior);
        }
    }
}
