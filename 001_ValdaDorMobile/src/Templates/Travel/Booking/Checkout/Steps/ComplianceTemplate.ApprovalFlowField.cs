/*
 * Builds in code the view for one approval-flow field in the compliance checkout step. The view is
 * a text input layout whose error, helper and hint text follow the item's validation state and
 * instructions. Tapping it runs the field's own click command, and its trailing clear and chevron
 * labels sit beside an entry showing the selected user's name. Styles and converters are resolved
 * by key through FindResource, which searches the elements in parentValues before the application
 * resources, so a missing key throws while the view is built.
 */
using Prism.Behaviors;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    public partial class ComplianceTemplate : StackLayout
    {
        private sealed partial class ApprovalFlowFieldTemplate
        {
            internal object LoadDataTemplate()
            {
                var inputLayout = new SfTextInputLayout();

                // ErrorText shows the Errors collection run through the resolved converter, while
                // HasError separately decides whether the error state is displayed.
                inputLayout.SetBinding(SfTextInputLayout.ErrorTextProperty,
                    new Binding("Errors", converter: (IValueConverter)FindResource("FirstValidationErrorConverter")));
                inputLayout.SetBinding(SfTextInputLayout.HasErrorProperty, new Binding("HasErrors"));
                inputLayout.SetBinding(SfTextInputLayout.HelperTextProperty, new Binding("Instructions", BindingMode.TwoWay));
                inputLayout.Style = (Style)FindResource("ValdaDor.Mobile.Controls.TextInputLayout.Primary");
                // The hint is recomputed whenever either Placeholder or Value.IsMandatory changes,
                // because both feed the same multi-value converter.
                inputLayout.SetBinding(SfTextInputLayout.HintProperty, new MultiBinding
                {
                    Converter = (IMultiValueConverter)FindResource("IsRequiredMultiValueConverter"),
                    Bindings =
                    {
                        new Binding("Placeholder"),
                        new Binding("Value.IsMandatory")
                    }
                });

                // A tap anywhere on the layout sends the field's Value to its own ClickCommand.
                var openTap = new TapGestureRecognizer();
                openTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Value.ClickCommand"));
                openTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Value"));
                inputLayout.GestureRecognizers.Add(openTap);

                var trailingView = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5d
                };

                var clearLabel = new Label();
                // The clear label is shown only while Value.IsClearVisible is true.
                clearLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Value.IsClearVisible"));
                clearLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Entry.Label.Clear");

                var clearTap = new TapGestureRecognizer();
                // The clear command is resolved from the nearest ancestor whose binding context is
                // a CheckoutTravelViewModel, not from the item. The same Value is passed as the
                // parameter, so that view model knows which field to clear.
                clearTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                    "ClearApproverValueClickCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CheckoutTravelViewModel))));
                clearTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Value"));
                clearLabel.GestureRecognizers.Add(clearTap);
                trailingView.Children.Add(clearLabel);

                var chevronLabel = new Label();
                chevronLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Entry.Label.ChevronRight");
                trailingView.Children.Add(chevronLabel);

                inputLayout.TrailingView = trailingView;

                var entry = new Entry();
                entry.Keyboard = Keyboard.Default;
                entry.Style = (Style)FindResource("ValdaDor.Mobile.Controls.TextInputLayout.ValuePicker");
                // The entry's text is the selected user's name, bound two-way through
                // Value.SelectedUser.
                entry.SetBinding(Entry.TextProperty, new Binding("Value.SelectedUser.Name", BindingMode.TwoWay));

                // Every TextChanged on the entry runs ValidationCommand, so errors refresh as the
                // shown name changes.
                var validationBehavior = new EventToCommandBehavior();
                validationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("ValidationCommand"));
                validationBehavior.EventName = "TextChanged";
                entry.Behaviors.Add(validationBehavior);

                inputLayout.InputView = entry;
                return inputLayout;
            }

            private object FindResource(string key)
            {
                // The first element in parentValues whose own resources hold the key wins, so the
                // order of that collection decides which definition is used.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }

                // Resources found in no ancestor fall back to the application dictionary and the
                // dictionaries merged into it; a key missing there too throws.
                return Application.Current.Resources.TryGetValue(key, out var appValue) ? appValue : throw new System.Collections.Generic.KeyNotFoundException(key);
            }
        }
    }
}
