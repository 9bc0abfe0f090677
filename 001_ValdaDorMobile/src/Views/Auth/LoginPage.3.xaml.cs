/*
 * Builds the login screen's whole view tree in code, binding every property by path so it resolves
 * against the page's binding context, which child views inherit. CreateValidatableField turns a
 * view-model path such as EmailAddress into a stack of instructions, entry and error list, all
 * bound to sub-properties under that path. CreateCommandButton yields buttons bound to a command
 * and a visibility flag.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Auth;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ValdaDorPageBase<LoginViewModel>
    {
        public LoginPage()
        {
            // Runs before the Content assignment below, so the code-built ScrollView replaces any
            // content the XAML set.
            InitializeComponent();

            this.SetBinding(TitleProperty, nameof(LoginViewModel.PageTitle));
            this.SetBinding(NavigationPage.HasBackButtonProperty, nameof(LoginViewModel.HasBackButton));
            this.SetBinding(NavigationPage.HasNavigationBarProperty, nameof(LoginViewModel.HasNavigationBar));

            var loadingIndicator = new ActivityIndicator();
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(LoginViewModel.IsLoadingVisible));

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        CreateValidatableField(nameof(LoginViewModel.EmailAddress), false),
                        CreateValidatableField(nameof(LoginViewModel.Password), true),
                        CreateCommandButton(nameof(LoginViewModel.ForgotPasswordClickCommand), nameof(LoginViewModel.IsContentVisible)),
                        loadingIndicator,
                        CreateCommandButton(nameof(LoginViewModel.LoginClickCommand), nameof(LoginViewModel.IsContentVisible)),
                        CreateCommandButton(nameof(LoginViewModel.BiometricLoginClickCommand), nameof(LoginViewModel.IsBiometricLoginAvailable))
                    }
                }
            };
        }

        private static View CreateValidatableField(string path, bool isPassword)
        {
            var instructions = new Label();
            // For path "EmailAddress" this becomes "EmailAddress.Instructions", so each field
            // reads its own sub-object's properties.
            instructions.SetBinding(Label.TextProperty, path + ".Instructions");

            var entry = new Entry();
            entry.SetBinding(Entry.PlaceholderProperty, path + ".Placeholder");
            entry.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginViewModel.IsContentVisible));
            if (isPassword)
                entry.SetBinding(Entry.IsPasswordProperty, nameof(LoginViewModel.ShowPassword), converter: new InvertedBoolConverter());
            // TwoWay so typed text is written back to the field's Value, not only displayed.
            entry.SetBinding(Entry.TextProperty, path + ".Value", BindingMode.TwoWay);

            // Each TextChanged on the entry executes the field's ValidationCommand.
            var validation = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            validation.SetBinding(EventToCommandBehavior.CommandProperty, path + ".ValidationCommand");
            entry.Behaviors.Add(validation);

            var errors = new StackLayout();
            BindableLayout.SetItemTemplate(errors, new DataTemplate(() =>
            {
                var error = new Label();
                // The path "." binds each item in Errors itself, so every error is shown as one
                // label.
                error.SetBinding(Label.TextProperty, ".");
                return error;
            }));
            errors.SetBinding(BindableLayout.ItemsSourceProperty, path + ".Errors");
            // The error list is hidden while HasErrors is false.
            errors.SetBinding(VisualElement.IsVisibleProperty, path + ".HasErrors");

            return new StackLayout
            {
                Children = { instructions, entry, errors }
            };
        }

        private static View CreateCommandButton(string commandPath, string visibilityPath)
        {
            var button = new Button();
            button.SetBinding(Button.CommandProperty, commandPath);
            // Forgot-password and login buttons share IsContentVisible, so they show and hide
            // together with the entries.
            button.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            return button;
        }
    }
}
