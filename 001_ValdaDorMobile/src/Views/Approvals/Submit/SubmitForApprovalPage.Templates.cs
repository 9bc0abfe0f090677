/*
 * Builds in code the view for one approval flow row: the chosen approver's name in an entry inside
 * a styled SfTextInputLayout, with a clear label at its trailing edge. Most bindings resolve
 * against the row item (Value, Errors, HasErrors, Instructions, Placeholder). The clear tap
 * instead binds through the page to reach the page view model's command. Any change to the
 * approver text runs the row's ValidationCommand, so the field's error state follows a pick or a
 * clear.
 */
using Prism.Behaviors;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Submit;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Approvals.Submit
{
    /// <summary>
    /// The name the page gives itself and the loader of one approval flow row (the approver is
    /// picked by a tap and can be cleared), used by the code build in SubmitForApprovalPage.Layout.cs;
    /// the row is laid out as SubmitForApprovalPage.xaml lays it out.
    /// </summary>
    public partial class SubmitForApprovalPage : ValdaDorPageBase<SubmitForApprovalViewModel>
    {
        private SubmitForApprovalPage SubmitForApproval;

        /// <summary>
        /// Each call to LoadDataTemplate builds a new view tree, so every row gets its own
        /// controls. The page is held in root for resources and page-level commands.
        /// </summary>
        private sealed class ApprovalFlowSelectionTemplateLoader
        {
            internal object[] parentValues;
            internal SubmitForApprovalPage root;

            internal object LoadDataTemplate()
            {
                // The OneWay binding only carries the selected user's name into the entry. Typing
                // never writes back; the approver changes through the field's tap command instead.
                var approver = new Entry { Style = root.FindStaticResource<Style>("ValdaDor.Mobile.Controls.TextInputLayout.ValuePicker") };
                approver.SetBinding(Entry.TextProperty, new Binding("Value.SelectedUser.Name", BindingMode.OneWay));
                // Runs ValidationCommand on every TextChanged, so validation also runs when a pick
                // or a clear changes the name shown.
                var validation = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
                validation.SetBinding(EventToCommandBehavior.CommandProperty, "ValidationCommand");
                approver.Behaviors.Add(validation);

                var clear = new Label { Style = root.FindStaticResource<Style>("ValdaDor.Mobile.Controls.Entry.Label.Clear") };
                clear.SetBinding(VisualElement.IsVisibleProperty, "Value.IsClearVisible");
                var clearTap = new TapGestureRecognizer();
                // The clear command lives on the page's view model, not on the row, so the source
                // is the page and the path goes through BindingContext. The parameter is the row's
                // Value, which tells the command which approver to clear.
                clearTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ClearApproverValueClickCommand", source: root));
                clearTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Value");
                clear.GestureRecognizers.Add(clearTap);

                var field = new SfTextInputLayout
                {
                    InputView = approver,
                    Style = root.FindStaticResource<Style>("ValdaDor.Mobile.Controls.TextInputLayout.Primary"),
                    TrailingView = clear
                };
                // The Errors collection passes through the page's FirstValidationErrorConverter.
                // The indexer and cast throw if that resource key is missing or holds another
                // type.
                field.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("Errors", converter: (IValueConverter)root.Resources["FirstValidationErrorConverter"]));
                field.SetBinding(SfTextInputLayout.HasErrorProperty, "HasErrors");
                field.SetBinding(SfTextInputLayout.HelperTextProperty, "Instructions");
                // The hint is computed by IsRequiredMultiValueConverter from two inputs,
                // Placeholder and Value.IsMandatory, so it updates when either changes.
                var hint = new MultiBinding { Converter = (IMultiValueConverter)root.Resources["IsRequiredMultiValueConverter"] };
                hint.Bindings.Add(new Binding("Placeholder"));
                hint.Bindings.Add(new Binding("Value.IsMandatory"));
                field.SetBinding(SfTextInputLayout.HintProperty, hint);
                // A tap anywhere on the field starts the pick through the row value's own
                // ClickCommand, passing the value itself.
                var pick = new TapGestureRecognizer();
                pick.SetBinding(TapGestureRecognizer.CommandProperty, "Value.ClickCommand");
                pick.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Value");
                field.GestureRecognizers.Add(pick);
                return field;
            }
        }
    }
}
