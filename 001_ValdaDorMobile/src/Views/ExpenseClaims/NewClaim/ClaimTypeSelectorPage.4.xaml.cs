/*
 * Builds parts of the claim type selector in code rather than markup: an action tile for the
 * advance claim step, a full card for the forex claim step and a title header for the credit card
 * reconciliation step. Every control binds by string path against the inherited binding context,
 * so these paths must match the properties that context exposes. Tapping an action tile runs
 * SelectTypeStepClickCommand with that step's TypeValue as its parameter. A shared helper builds
 * data triggers that restyle a view while the step's Status equals a given value.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep;
using ValdaDor.Mobile.Platform.ViewModels;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim;

/// <summary>The claim type selector.</summary>
public partial class ClaimTypeSelectorPage : ValdaDorPageBase<ClaimTypeSelectorViewModel>
{
    private View CreateAdvanceClaimStepAction()
    {
        var icon = new Image();
        icon.SetBinding(Image.SourceProperty, "AdvanceClaimStep.StepIcon");

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectTypeStepClickCommand");
        // Both tiles bind the same command, so this parameter is what tells the command which step
        // was tapped.
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "AdvanceClaimStep.TypeValue");

        var action = new Grid { Children = { icon } };
        action.GestureRecognizers.Add(tap);
        // A Locked step keeps its tap gesture but is dimmed to 40 percent opacity, while a
        // ComingSoon step is disabled instead.
        action.Triggers.Add(CreateStatusTrigger("AdvanceClaimStep.Status", TypeStepStatusType.Locked, VisualElement.OpacityProperty, 0.4));
        action.Triggers.Add(CreateStatusTrigger("AdvanceClaimStep.Status", TypeStepStatusType.ComingSoon, VisualElement.IsEnabledProperty, false));
        return action;
    }

    private View CreateForexClaimStepCard()
    {
        var title = new Label();
        title.SetBinding(Label.TextProperty, "ForexClaimStep.Title");

        var description = new Label();
        description.SetBinding(Label.TextProperty, "ForexClaimStep.Description");

        var comingSoonView = new ContentView();
        // The three status views each bind their own visibility flag, so which one shows depends
        // on those flags and not on the Status triggers.
        comingSoonView.SetBinding(VisualElement.IsVisibleProperty, "ForexClaimStep.ShowComingSoonView");

        var lockedView = new ContentView();
        lockedView.SetBinding(VisualElement.IsVisibleProperty, "ForexClaimStep.ShowLockedView");

        var openView = new ContentView();
        openView.SetBinding(VisualElement.IsVisibleProperty, "ForexClaimStep.ShowOpenView");
        openView.Triggers.Add(CreateStatusTrigger("ForexClaimStep.Status", TypeStepStatusType.Open, VisualElement.OpacityProperty, 1.0));

        var icon = new Image();
        icon.SetBinding(Image.SourceProperty, "ForexClaimStep.StepIcon");

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectTypeStepClickCommand");
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ForexClaimStep.TypeValue");

        var action = new Grid { Children = { icon } };
        action.GestureRecognizers.Add(tap);
        action.Triggers.Add(CreateStatusTrigger("ForexClaimStep.Status", TypeStepStatusType.Locked, VisualElement.OpacityProperty, 0.4));
        action.Triggers.Add(CreateStatusTrigger("ForexClaimStep.Status", TypeStepStatusType.ComingSoon, VisualElement.IsEnabledProperty, false));

        var card = new StackLayout
        {
            Children = { title, description, comingSoonView, lockedView, openView, action }
        };
        // The whole card hides when the permission flag is false, whatever the step's status.
        card.SetBinding(VisualElement.IsVisibleProperty, "Permissions.IsForexClaimEnabled");
        return card;
    }

    private View CreateCreditCardReconClaimStepHeader()
    {
        var title = new Label();
        title.SetBinding(Label.TextProperty, "CreditCardReconClaimStep.Title");

        var description = new Label();
        description.SetBinding(Label.TextProperty, "CreditCardReconClaimStep.Description");

        return new StackLayout { Children = { title, description } };
    }

    private static DataTrigger CreateStatusTrigger(string statusPath, TypeStepStatusType status, BindableProperty property, object value)
    {
        // When Status stops equaling the given value, the setter is unapplied and the property
        // reverts; for example, Status moving from Locked to Open takes opacity from 0.4 back to
        // its earlier value.
        var trigger = new DataTrigger(typeof(VisualElement))
        {
            Binding = new Binding(statusPath),
            Value = status
        };
        trigger.Setters.Add(new Setter { Property = property, Value = value });
        return trigger;
    }
}
