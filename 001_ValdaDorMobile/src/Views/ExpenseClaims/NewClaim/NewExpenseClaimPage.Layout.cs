/*
 * Builds the new expense claim page entirely in code, binding each control to a path on the page's
 * binding context rather than setting values. Page chrome, step details, the name field with its
 * validation messages, and the two claim buttons all read from that context. The three top-level
 * views share one grid cell, and each one's visibility follows its own flag.
 */
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    [XamlFilePath("Views\\ExpenseClaims\\NewClaim\\NewExpenseClaimPage.xaml")]
    public partial class NewExpenseClaimPage : ValdaDorPageBase<NewExpenseClaimViewModel>
    {
        /// <summary>
        /// Top-level members are named with nameof so a rename fails the build, but dotted paths
        /// such as StepOne.Title or Name.Value are plain strings and go blank silently if renamed.
        /// </summary>
        private void BuildLayout()
        {
            this.SetBinding(TitleProperty, nameof(NewExpenseClaimViewModel.PageTitle));
            this.SetBinding(NavigationPage.HasBackButtonProperty, nameof(NewExpenseClaimViewModel.HasBackButton));
            this.SetBinding(NavigationPage.HasNavigationBarProperty, nameof(NewExpenseClaimViewModel.HasNavigationBar));

            var loadingIndicator = new ActivityIndicator();
            // Running and visibility follow the same flag, so the spinner never stays visible
            // while stopped, or spins while hidden.
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(NewExpenseClaimViewModel.IsLoadingVisible));
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(NewExpenseClaimViewModel.IsLoadingVisible));

            var noContentView = new ContentView();
            noContentView.SetBinding(VisualElement.IsVisibleProperty, nameof(NewExpenseClaimViewModel.IsNoContentVisible));

            var stepNumberLabel = new Label();
            // Every StepOne path is resolved through the StepOne object, so replacing that object
            // refreshes all of these labels.
            stepNumberLabel.SetBinding(Label.TextProperty, "StepOne.StepNumber");

            var stepTitleLabel = new Label();
            stepTitleLabel.SetBinding(Label.TextProperty, "StepOne.Title");

            var stepDescriptionLabel = new Label();
            stepDescriptionLabel.SetBinding(Label.TextProperty, "StepOne.Description");

            var stepStatusLabel = new Label();
            stepStatusLabel.SetBinding(Label.TextProperty, "StepOne.Status");

            var lockedIndicator = new BoxView();
            lockedIndicator.SetBinding(VisualElement.IsVisibleProperty, "StepOne.IsLocked");

            var completedView = new ContentView();
            completedView.SetBinding(VisualElement.IsVisibleProperty, "StepOne.ShowCompletedView");

            var nameEntry = new Entry();
            nameEntry.SetBinding(Entry.PlaceholderProperty, "Name.Placeholder");
            // Typing writes back to Name.Value, which the validation command below can then check.
            nameEntry.SetBinding(Entry.TextProperty, "Name.Value", BindingMode.TwoWay);
            // TextChanged fires on every keystroke, so the validation command runs after each edit
            // rather than on leaving the field.
            var nameValidation = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            nameValidation.SetBinding(EventToCommandBehavior.CommandProperty, "Name.ValidationCommand");
            nameEntry.Behaviors.Add(nameValidation);

            var nameInstructionsLabel = new Label();
            nameInstructionsLabel.SetBinding(Label.TextProperty, "Name.Instructions");

            var nameErrorsLayout = new StackLayout();
            nameErrorsLayout.SetBinding(VisualElement.IsVisibleProperty, "Name.HasErrors");
            // The error list is shown only while Name.HasErrors is true, and one label is created
            // per item in Name.Errors.
            nameErrorsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Name.Errors");
            BindableLayout.SetItemTemplate(nameErrorsLayout, new DataTemplate(() =>
            {
                var errorLabel = new Label();
                // The "." path binds to the error item itself, so each label shows that item's
                // text.
                errorLabel.SetBinding(Label.TextProperty, ".");
                return errorLabel;
            }));

            // Entry, instructions and errors stay on show: the step completes as soon as the name is
            // valid, and the name is edited nowhere else.
            var openView = new StackLayout
            {
                Children = { nameEntry, nameInstructionsLabel, nameErrorsLayout }
            };

            // The claim step opens the claim line page; create saves the claim once it may be created.
            var editClaimButton = new Button { Text = "Claims" };
            editClaimButton.SetBinding(Button.CommandProperty, nameof(NewExpenseClaimViewModel.EditClaimClickCommand));
            var createClaimButton = new Button { Text = "Create Claim" };
            createClaimButton.SetBinding(Button.CommandProperty, nameof(NewExpenseClaimViewModel.CreateClaimClickCommand));
            // The create button stays hidden, rather than disabled, until CanCreateClaim is true.
            createClaimButton.SetBinding(VisualElement.IsVisibleProperty, nameof(NewExpenseClaimViewModel.CanCreateClaim));

            var stepView = new StackLayout
            {
                Children = { stepNumberLabel, stepTitleLabel, stepDescriptionLabel, stepStatusLabel, lockedIndicator, completedView, openView, editClaimButton, createClaimButton }
            };

            // The scroll view lets a long step, with several error lines, fit on small screens.
            var contentView = new ScrollView { Content = stepView };
            contentView.SetBinding(VisualElement.IsVisibleProperty, nameof(NewExpenseClaimViewModel.IsContentVisible));

            // With no rows or columns, all three views share one cell, and later children draw on
            // top. The loading indicator therefore overlays the content whenever their flags
            // overlap.
            Content = new Grid
            {
                Children = { contentView, noContentView, loadingIndicator }
            };
        }
    }
}
