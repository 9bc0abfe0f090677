/*
 * Builds, in code, the approval-flow field for a checkout compliance step: an instructions label,
 * a tappable row showing the selected user's name with a clear mark, and a list of validation
 * errors below it. Every binding path is relative to the BindingContext the returned view
 * inherits, read as an ApprovalFlowTypeValidatableObject whose Value carries the selection, a
 * clear-visibility flag and a click command.
 */
using Syncfusion.XForms.EffectsView;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplianceTemplate
    {
        /// <summary>
        /// Static, so each template instance is shared by every ComplianceTemplate; both templates
        /// use the same factory, which yields a zero-height blank label so an empty slot takes no
        /// room.
        /// </summary>
        private static readonly DataTemplate ApprovalFlowErrorsEmptyTemplate = new DataTemplate(CreateEmptyLabel);
        private static readonly DataTemplate ApprovalFlowFooterTemplate = new DataTemplate(CreateEmptyLabel);

        public ComplianceTemplate()
        {
            InitializeComponent();
        }

        private static object CreateEmptyLabel()
        {
            return new Label
            {
                HeightRequest = 0,
                Text = ""
            };
        }

        private View CreateApprovalFlowField()
        {
            var errorsLayout = new StackLayout();
            BindableLayout.SetEmptyViewTemplate(errorsLayout, ApprovalFlowErrorsEmptyTemplate);
            // Items come from Errors; when that list is empty the zero-height template above
            // stands in, and the next line hides the whole layout while HasErrors is false.
            errorsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ApprovalFlowTypeValidatableObject.Errors));
            errorsLayout.SetBinding(IsVisibleProperty, nameof(ApprovalFlowTypeValidatableObject.HasErrors));

            var instructionsLabel = new Label();
            instructionsLabel.SetBinding(Label.TextProperty, nameof(ApprovalFlowTypeValidatableObject.Instructions));

            var clearLabel = new Label { Text = "✕" };
            // The clear mark shows per Value.IsClearVisible; a tap hands the Value object itself
            // to ValidationCommand on the outer object, not to a command on Value.
            clearLabel.SetBinding(IsVisibleProperty, "Value.IsClearVisible");
            var clearTap = new TapGestureRecognizer();
            clearTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Value");
            clearTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ApprovalFlowTypeValidatableObject.ValidationCommand));
            clearLabel.GestureRecognizers.Add(clearTap);

            var userNameLabel = new Label();
            userNameLabel.SetBinding(Label.TextProperty, "Value.SelectedUser.Name");

            var effectsView = new SfEffectsView
            {
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { userNameLabel, clearLabel }
                }
            };
            // Releasing a touch anywhere on the row runs Value.ClickCommand, with Value passed as
            // its parameter.
            effectsView.SetBinding(SfEffectsView.TouchUpCommandProperty, "Value.ClickCommand");
            effectsView.SetBinding(SfEffectsView.TouchUpCommandParameterProperty, "Value");

            return new StackLayout
            {
                Children = { instructionsLabel, effectsView, errorsLayout }
            };
        }
    }
}
