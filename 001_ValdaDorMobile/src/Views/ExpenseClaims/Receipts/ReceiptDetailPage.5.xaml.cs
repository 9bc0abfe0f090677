/*
 * Builds the receipt page's amount and currency inputs in code. Each input is bound to a
 * view-model field that exposes Value, Errors, HasErrors, Instructions, Placeholder and
 * ValidationCommand. Numeric boxes go into the existing ForeignAmount and LocalAmount layouts, and
 * a read-only currency entry with an error label is stacked and returned. Validation runs when an
 * input loses focus, and each field's error list is joined into one string.
 */
using System;
using Syncfusion.Licensing;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Validations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptDetailPage : ValdaDorPageBase<ReceiptDetailViewModel>
    {
        private View CreateAmountAndCurrencyInputs()
        {
            // A two-way binding writes the typed number back to ForeignAmount.Value, which is
            // validated when the box loses focus.
            var foreignAmountInput = new SfNumericTextBox();
            foreignAmountInput.SetBinding(SfNumericTextBox.ValueProperty, "ForeignAmount.Value", BindingMode.TwoWay);
            foreignAmountInput.Behaviors.Add(CreateValidationBehavior("ForeignAmount.ValidationCommand"));
            ForeignAmount.InputView = foreignAmountInput;

            // The local amount layout is hidden unless the view model reports a foreign currency.
            LocalAmount.SetBinding(SfTextInputLayout.ErrorTextProperty, "LocalAmount.Errors", converter: CreateErrorsConverter());
            LocalAmount.SetBinding(SfTextInputLayout.HasErrorProperty, "LocalAmount.HasErrors");
            LocalAmount.SetBinding(SfTextInputLayout.HelperTextProperty, "LocalAmount.Instructions");
            LocalAmount.SetBinding(SfTextInputLayout.HintProperty, "LocalAmount.Placeholder");
            LocalAmount.SetBinding(IsVisibleProperty, nameof(ReceiptDetailViewModel.IsForeignCurrency));

            var localAmountInput = new SfNumericTextBox();
            localAmountInput.SetBinding(SfNumericTextBox.ValueProperty, "LocalAmount.Value", BindingMode.TwoWay);
            localAmountInput.Behaviors.Add(CreateValidationBehavior("LocalAmount.ValidationCommand"));
            LocalAmount.InputView = localAmountInput;

            var currencyLayout = new SfTextInputLayout();
            currencyLayout.SetBinding(SfTextInputLayout.ErrorTextProperty, "Currency.Errors", converter: CreateErrorsConverter());
            currencyLayout.SetBinding(SfTextInputLayout.HasErrorProperty, "Currency.HasErrors");
            currencyLayout.SetBinding(SfTextInputLayout.HelperTextProperty, "Currency.Instructions");
            currencyLayout.SetBinding(SfTextInputLayout.HintProperty, "Currency.Placeholder");

            // The entry is read-only, so a tap on the layout opens exchange-rate selection
            // instead.
            var selectExchangeRate = new TapGestureRecognizer();
            selectExchangeRate.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ReceiptDetailViewModel.SelectExchangeRateClickCommand));
            currencyLayout.GestureRecognizers.Add(selectExchangeRate);

            var currencyInput = new Entry { IsReadOnly = true };
            currencyInput.SetBinding(Entry.TextProperty, "Currency.Value.CurrencyCode", BindingMode.TwoWay);
            currencyInput.Behaviors.Add(CreateValidationBehavior("Currency.ValidationCommand"));
            currencyLayout.InputView = currencyInput;

            // This red label repeats the currency errors under the layout and shows only while
            // HasErrors is true.
            var currencyErrors = new Label { TextColor = Color.Red };
            currencyErrors.SetBinding(Label.TextProperty, "Currency.Errors", converter: CreateErrorsConverter());
            currencyErrors.SetBinding(IsVisibleProperty, "Currency.HasErrors");

            // Only the currency controls are returned here; the amount boxes are attached to their
            // layouts in place.
            return new StackLayout
            {
                Children = { currencyLayout, currencyErrors }
            };
        }

        /// <summary>
        /// A new behavior is built on every call because each input gets its own instance. The
        /// command path binds against that element's binding context.
        /// </summary>
        private static EventToCommandBehavior CreateValidationBehavior(string commandPath)
        {
            var behavior = new EventToCommandBehavior { EventName = nameof(VisualElement.Unfocused) };
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            return behavior;
        }

        /// <summary>
        /// Errors ["Required", "Too large"] become two lines of text.
        /// </summary>
        private static IValueConverter CreateErrorsConverter()
        {
            return new ListToStringConverter { Separator = Environment.NewLine };
        }
    }
}
