/*
 * Builds the login-as page in code, binding its title and navigation-bar flags to the view model.
 * One helper builds each of the three input fields from a view-model property that exposes Value,
 * Placeholder, Instructions, Errors, HasErrors and ValidationCommand. The scroll view, empty view
 * and spinner all sit in the grid's single cell, so the view model's visibility flags decide which
 * one shows.
 */
using Prism.Unity;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAsPage : ValdaDorPageBase<LoginAsViewModel>
    {
        private ScrollView PageScrollView;

        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, nameof(LoginAsViewModel.PageTitle));
            this.SetBinding(NavigationPage.HasBackButtonProperty, nameof(LoginAsViewModel.HasBackButton));
            this.SetBinding(NavigationPage.HasNavigationBarProperty, nameof(LoginAsViewModel.HasNavigationBar));

            var fieldsLayout = new StackLayout();
            fieldsLayout.Children.Add(CreateValidatableField(nameof(LoginAsViewModel.SessionGuid), Keyboard.Default));
            fieldsLayout.Children.Add(CreateValidatableField(nameof(LoginAsViewModel.CompanyId), Keyboard.Numeric));
            fieldsLayout.Children.Add(CreateValidatableField(nameof(LoginAsViewModel.CompanyGuid), Keyboard.Default));

            PageScrollView = new ScrollView { Content = fieldsLayout };
            PageScrollView.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginAsViewModel.IsContentVisible));

            var noContentView = new ContentView();
            noContentView.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginAsViewModel.IsNoContentVisible));

            var loadingIndicator = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginAsViewModel.IsLoadingVisible));

            var rootGrid = new Grid();
            rootGrid.Children.Add(PageScrollView);
            rootGrid.Children.Add(noContentView);
            rootGrid.Children.Add(loadingIndicator);

            Content = rootGrid;
        }

        private static View CreateValidatableField(string path, Keyboard keyboard)
        {
            var instructionsLabel = new Label();
            instructionsLabel.SetBinding(Label.TextProperty, $"{path}.Instructions");

            var entry = new Entry { Keyboard = keyboard };
            // Two-way binding writes typed text back into the field's Value.
            entry.SetBinding(Entry.TextProperty, $"{path}.Value", BindingMode.TwoWay);
            entry.SetBinding(Entry.PlaceholderProperty, $"{path}.Placeholder");

            // Validation runs when the entry loses focus, not on each keystroke.
            var validationBehavior = new EventToCommandBehavior { EventName = nameof(Entry.Unfocused) };
            validationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, $"{path}.ValidationCommand");
            entry.Behaviors.Add(validationBehavior);

            var errorsLayout = new StackLayout();
            errorsLayout.SetBinding(BindableLayout.ItemsSourceProperty, $"{path}.Errors");
            errorsLayout.SetBinding(VisualElement.IsVisibleProperty, $"{path}.HasErrors");
            BindableLayout.SetItemTemplate(errorsLayout, new DataTemplate(() =>
            {
                var errorLabel = new Label { TextColor = Color.Red };
                // The "." path binds each item in Errors to the label text.
                errorLabel.SetBinding(Label.TextProperty, ".");
                return errorLabel;
            }));

            var fieldLayout = new StackLayout();
            fieldLayout.Children.Add(instructionsLabel);
            fieldLayout.Children.Add(entry);
            fieldLayout.Children.Add(errorsLayout);
            return fieldLayout;
        }
    }
}
