/*
 * Builds the special-instruction and payment part of the expense claim form in code, with every
 * value bound by path to the page's binding context. A checkbox and label show whether the special
 * instruction is accepted, and a red label under them lists its errors. Two read-only entries, for
 * form of payment and linked trip, sit in text input layouts that show errors, helper text and
 * hints. Tapping either layout runs a bound selection command. Checking the box or changing the
 * payment text runs the matching validation command.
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
        /// <summary>
        /// Builds a new view tree on each call and reassigns the page's FormOfPayment member to the
        /// new payment layout, so any later reference to it points at the most recent section.
        /// </summary>
        private View CreateSpecialInstructionAndPaymentSection()
        {
            // One converter instance is shared by all three error bindings. It joins each Errors
            // list into one string, one entry per line, so two errors show as two lines.
            var errorsConverter = new ListToStringConverter { Separator = "\n" };

            // Special instruction acceptance
            var acceptedCheckBox = new CheckBox();
            acceptedCheckBox.SetBinding(CheckBox.IsCheckedProperty, "SpecialInstruction.Value.Accepted");
            acceptedCheckBox.SetBinding(VisualElement.IsEnabledProperty, "IsClaimEditable");
            // Each CheckedChanged event runs the bound validation command, so toggling the box
            // re-validates the acceptance right away.
            var acceptedValidation = new EventToCommandBehavior { EventName = nameof(CheckBox.CheckedChanged) };
            acceptedValidation.SetBinding(EventToCommandBehavior.CommandProperty, "SpecialInstruction.ValidationCommand");
            acceptedCheckBox.Behaviors.Add(acceptedValidation);

            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(Label.TextProperty, "SpecialInstruction.Value.Description");

            var specialInstructionErrorLabel = new Label { TextColor = Color.Red };
            // The label shows only while HasErrors is true, so an empty Errors list leaves no
            // blank red line.
            specialInstructionErrorLabel.SetBinding(VisualElement.IsVisibleProperty, "SpecialInstruction.HasErrors");
            specialInstructionErrorLabel.SetBinding(Label.TextProperty, "SpecialInstruction.Errors", converter: errorsConverter);

            // Form of payment
            var selectPaymentTap = new TapGestureRecognizer();
            selectPaymentTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectFormOfPaymentClickCommand");

            var formOfPaymentEntry = new Entry { IsReadOnly = true };
            formOfPaymentEntry.SetBinding(Entry.TextProperty, "FormOfPayment.Value.DisplayValue");
            // Because the entry is read-only, its text changes only when the bound DisplayValue
            // changes after a selection. That change raises TextChanged, which in turn runs the
            // payment validation command.
            var paymentValidation = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            paymentValidation.SetBinding(EventToCommandBehavior.CommandProperty, "FormOfPayment.ValidationCommand");
            formOfPaymentEntry.Behaviors.Add(paymentValidation);

            FormOfPayment = new SfTextInputLayout { InputView = formOfPaymentEntry };
            FormOfPayment.SetBinding(SfTextInputLayout.ErrorTextProperty, "FormOfPayment.Errors", converter: errorsConverter);
            FormOfPayment.SetBinding(SfTextInputLayout.HasErrorProperty, "FormOfPayment.HasErrors");
            FormOfPayment.SetBinding(SfTextInputLayout.HelperTextProperty, "FormOfPayment.Instructions");
            FormOfPayment.SetBinding(SfTextInputLayout.HintProperty, "FormOfPayment.Placeholder");
            // While IsClaimEditable is false, the payment layout is disabled together with its
            // entry.
            FormOfPayment.SetBinding(VisualElement.IsEnabledProperty, "IsClaimEditable");
            FormOfPayment.GestureRecognizers.Add(selectPaymentTap);

            // Linked trip
            // Read-only like the payment field: the trip is set only through the picker that the
            // tap on the layout opens.
            var linkedTripEntry = new Entry { IsReadOnly = true };
            linkedTripEntry.SetBinding(Entry.TextProperty, "LinkedTrip.Value.TripReference");
            var linkedTripTap = new TapGestureRecognizer();
            linkedTripTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectLinkedTripClickCommand");
            var linkedTripLayout = new SfTextInputLayout { InputView = linkedTripEntry };
            linkedTripLayout.SetBinding(VisualElement.IsEnabledProperty, "IsClaimEditable");
            linkedTripLayout.GestureRecognizers.Add(linkedTripTap);
            linkedTripLayout.SetBinding(SfTextInputLayout.ErrorTextProperty, "LinkedTrip.Errors", converter: errorsConverter);
            linkedTripLayout.SetBinding(SfTextInputLayout.HasErrorProperty, "LinkedTrip.HasErrors");
            linkedTripLayout.SetBinding(SfTextInputLayout.HelperTextProperty, "LinkedTrip.Instructions");
            linkedTripLayout.SetBinding(SfTextInputLayout.HintProperty, "LinkedTrip.Placeholder");

            // The children are stacked top to bottom in this order: the checkbox and description
            // row, the acceptance error, the payment field, and then the linked trip field.
            return new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { acceptedCheckBox, descriptionLabel }
                    },
                    specialInstructionErrorLabel,
                    FormOfPayment,
                    linkedTripLayout
                }
            };
        }
    }
}
