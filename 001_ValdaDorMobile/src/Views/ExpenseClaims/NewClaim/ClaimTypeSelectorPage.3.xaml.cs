/*
 * Wires the allowance-claim and advance-claim step views of the claim type selector to the page's
 * binding context in code, using string property paths. Each helper receives controls that already
 * exist and binds their text, their enablement from the Permissions object, which of three state
 * views is visible, and a status value on a property the caller chooses. Only the allowance step
 * also binds an icon, a tap command and two data triggers.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimTypeSelectorPage : ValdaDorPageBase<ClaimTypeSelectorViewModel>
    {
        /// <summary>
        /// Paths resolve against each control's inherited BindingContext, which must expose
        /// AllowanceClaimStep, Permissions and SelectTypeStepClickCommand; a misspelled path throws
        /// nothing and leaves the target at its default.
        /// </summary>
        private static void BindAllowanceClaimStep(
            Label descriptionLabel,
            VisualElement stepView,
            VisualElement comingSoonView,
            VisualElement lockedView,
            VisualElement openView,
            BindableObject statusView,
            BindableProperty statusProperty,
            Image iconImage,
            TapGestureRecognizer selectGesture,
            DataTrigger firstStatusTrigger,
            DataTrigger secondStatusTrigger)
        {
            descriptionLabel.SetBinding(Label.TextProperty, "AllowanceClaimStep.Description");
            // Enablement follows the permission flag alone, whichever state view is visible.
            stepView.SetBinding(VisualElement.IsEnabledProperty, "Permissions.IsAllowanceClaimEnabled");
            comingSoonView.SetBinding(VisualElement.IsVisibleProperty, "AllowanceClaimStep.ShowComingSoonView");
            lockedView.SetBinding(VisualElement.IsVisibleProperty, "AllowanceClaimStep.ShowLockedView");
            openView.SetBinding(VisualElement.IsVisibleProperty, "AllowanceClaimStep.ShowOpenView");
            statusView.SetBinding(statusProperty, "AllowanceClaimStep.Status");
            iconImage.SetBinding(Image.SourceProperty, "AllowanceClaimStep.StepIcon");
            selectGesture.SetBinding(TapGestureRecognizer.CommandProperty, "SelectTypeStepClickCommand");
            // The shared command gets TypeValue as its parameter, which tells it which claim type
            // was tapped.
            selectGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "AllowanceClaimStep.TypeValue");
            // DataTrigger is given a Binding object rather than SetBinding; both triggers watch
            // the same Status path, each testing its own Value.
            firstStatusTrigger.Binding = new Binding("AllowanceClaimStep.Status");
            secondStatusTrigger.Binding = new Binding("AllowanceClaimStep.Status");
        }

        private static void BindAdvanceClaimStep(
            Label titleLabel,
            Label descriptionLabel,
            VisualElement stepView,
            VisualElement comingSoonView,
            VisualElement lockedView,
            VisualElement openView,
            BindableObject statusView,
            BindableProperty statusProperty)
        {
            // Unlike the allowance step, the title is bound here, and no icon, tap command or
            // trigger is set up.
            titleLabel.SetBinding(Label.TextProperty, "AdvanceClaimStep.Title");
            descriptionLabel.SetBinding(Label.TextProperty, "AdvanceClaimStep.Description");
            stepView.SetBinding(VisualElement.IsEnabledProperty, "Permissions.IsAdvanceClaimEnabled");
            comingSoonView.SetBinding(VisualElement.IsVisibleProperty, "AdvanceClaimStep.ShowComingSoonView");
            lockedView.SetBinding(VisualElement.IsVisibleProperty, "AdvanceClaimStep.ShowLockedView");
            openView.SetBinding(VisualElement.IsVisibleProperty, "AdvanceClaimStep.ShowOpenView");
            statusView.SetBinding(statusProperty, "AdvanceClaimStep.Status");
        }
    }
}
