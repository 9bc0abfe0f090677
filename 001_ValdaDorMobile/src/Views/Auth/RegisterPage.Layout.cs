/*
 * Builds the registration page entirely in code and binds each field, its error text and its
 * visibility to view-model properties. Styles and colors come from FindStaticResource.
 */
using Lottie.Forms;
using Prism.Behaviors;
using Prism.Mvvm;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Converters.Validation;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Auth
{
    public partial class RegisterPage : Platform.Base.View.ValdaDorPageBase<Platform.ViewModels.Auth.RegisterViewModel>
    {
        /// <summary>
        /// Replaces the page's Resources first, so later lookups search this dictionary before
        /// falling back to application resources.
        /// </summary>
        private void InitializeComponent()
        {
            var firstValidationErrorConverter = new FirstValidationErrorConverter();
            Resources = new ResourceDictionary();
            Resources.Add("FirstValidationErrorConverter", firstValidationErrorConverter);

            SetBinding(Page.TitleProperty, new Binding("PageTitle"));
            ViewModelLocator.SetAutowireViewModel(this, true);
            BackgroundColor = (Color)FindStaticResource("ValdaDor.Mobile.Controls.Page.BackgroundColor");
            SetBinding(NavigationPage.HasBackButtonProperty, new Binding("HasBackButton"));
            SetBinding(NavigationPage.HasNavigationBarProperty, new Binding("HasNavigationBar"));
            Visual = VisualMarker.Default;

            // Heading
            var headingLabel = new Label
            {
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Label.Heading.Bold"),
                Text = "Register",
            };

            var headingMessageLabel = new Label
            {
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph"),
                TextColor = (Color)FindStaticResource("ValdaDor.Color.Grey60"),
            };
            headingMessageLabel.SetBinding(Label.TextProperty, new Binding("HeadingMessageText"));

            var headingLayout = new StackLayout
            {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
            };
            headingLayout.Children.Add(headingLabel);
            headingLayout.Children.Add(headingMessageLabel);

            // E-mail address
            var emailInputLayout = new SfTextInputLayout();
            emailInputLayout.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("EmailAddress.Errors", converter: firstValidationErrorConverter));
            emailInputLayout.SetBinding(SfTextInputLayout.HasErrorProperty, new Binding("EmailAddress.HasErrors"));
            emailInputLayout.SetBinding(SfTextInputLayout.HelperTextProperty, new Binding("EmailAddress.Instructions", BindingMode.OneWay));
            emailInputLayout.SetBinding(SfTextInputLayout.HintProperty, new Binding("EmailAddress.Placeholder", BindingMode.OneWay));
            emailInputLayout.SetBinding(SfTextInputLayout.IsEnabledProperty, new Binding("IsContentVisible"));
            emailInputLayout.Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.TextInputLayout.Primary");

            var emailLeadingLabel = new Label
            {
                Style = (Style)FindStaticResource("ValdaDor.Icons.TextInputLayout.Primary"),
                Text = "\uF007",
            };
            emailInputLayout.LeadingView = emailLeadingLabel;

            var emailEntry = new Entry
            {
                Keyboard = Keyboard.Email,
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.TextInputLayout.Entry"),
            };
            emailEntry.SetBinding(Entry.TextProperty, new Binding("EmailAddress.Value", BindingMode.TwoWay));
            var emailValidationBehavior = new EventToCommandBehavior { EventName = "TextChanged" };
            emailValidationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("EmailAddress.ValidationCommand"));
            emailEntry.Behaviors.Add(emailValidationBehavior);
            emailInputLayout.InputView = emailEntry;

            // Separator
            var orLabel = new Label
            {
                AutomationId = "or",
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Label.OptionLabel"),
                Text = "OR",
            };
            orLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsContentVisible"));

            // Mobile country and number
            var mobileGrid = new Grid
            {
                ColumnSpacing = 10d,
            };
            mobileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            mobileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            mobileGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var countryInputLayout = new SfTextInputLayout();
            Grid.SetColumn(countryInputLayout, 0);
            countryInputLayout.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("MobileCountry.Errors", converter: firstValidationErrorConverter));
            countryInputLayout.SetBinding(SfTextInputLayout.HasErrorProperty, new Binding("MobileCountry.HasErrors"));
            countryInputLayout.SetBinding(SfTextInputLayout.HelperTextProperty, new Binding("MobileCountry.Instructions", BindingMode.OneWay));
            countryInputLayout.SetBinding(SfTextInputLayout.HintProperty, new Binding("MobileCountry.Placeholder", BindingMode.OneWay));
            countryInputLayout.SetBinding(SfTextInputLayout.IsEnabledProperty, new Binding("IsContentVisible"));
            countryInputLayout.Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.TextInputLayout.Primary");

            var selectCountryGesture = new TapGestureRecognizer
            {
                CommandParameter = "MobileCountry",
            };
            selectCountryGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectCountryClickCommand"));
            countryInputLayout.GestureRecognizers.Add(selectCountryGesture);

            var countryLeadingLabel = new Label
            {
                Style = (Style)FindStaticResource("ValdaDor.Icons.TextInputLayout.Primary"),
                Text = "\uF57C",
            };
            countryInputLayout.LeadingView = countryLeadingLabel;

            var countryTrailingLabel = new Label
            {
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Entry.Label.ChevronRight"),
            };
            countryInputLayout.TrailingView = countryTrailingLabel;

            var countryEntry = new Entry
            {
                Keyboard = Keyboard.Email,
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.TextInputLayout.ValuePicker"),
            };
            countryEntry.SetBinding(Entry.TextProperty, new Binding("MobileCountry.Value.DialingCode", BindingMode.OneWay));
            var countryValidationBehavior = new EventToCommandBehavior { EventName = "TextChanged" };
            countryValidationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("MobileCountry.ValidationCommand"));
            countryEntry.Behaviors.Add(countryValidationBehavior);
            countryInputLayout.InputView = countryEntry;
            mobileGrid.Children.Add(countryInputLayout);

            var mobileNumberInputLayout = new SfTextInputLayout();
            Grid.SetColumn(mobileNumberInputLayout, 1);
            mobileNumberInputLayout.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("MobileNumber.Errors", converter: firstValidationErrorConverter));
            mobileNumberInputLayout.SetBinding(SfTextInputLayout.HasErrorProperty, new Binding("MobileNumber.HasErrors"));
            mobileNumberInputLayout.SetBinding(SfTextInputLayout.HelperTextProperty, new Binding("MobileNumber.Instructions", BindingMode.OneWay));
            mobileNumberInputLayout.SetBinding(SfTextInputLayout.HintProperty, new Binding("MobileNumber.Placeholder", BindingMode.OneWay));
            mobileNumberInputLayout.Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.TextInputLayout.Primary");

            var mobileNumberLeadingLabel = new Label
            {
                Style = (Style)FindStaticResource("ValdaDor.Icons.TextInputLayout.Primary"),
                Text = "\uF3CE",
            };
            mobileNumberInputLayout.LeadingView = mobileNumberLeadingLabel;

            var mobileNumberEntry = new Entry
            {
                Keyboard = Keyboard.Email,
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.TextInputLayout.Entry"),
            };
            mobileNumberEntry.SetBinding(Entry.TextProperty, new Binding("MobileNumber.Value", BindingMode.TwoWay));
            var mobileNumberValidationBehavior = new EventToCommandBehavior { EventName = "TextChanged" };
            mobileNumberValidationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("MobileNumber.ValidationCommand"));
            mobileNumberEntry.Behaviors.Add(mobileNumberValidationBehavior);
            mobileNumberInputLayout.InputView = mobileNumberEntry;
            mobileGrid.Children.Add(mobileNumberInputLayout);

            // Loading animation
            var loadingAnimation = new AnimationView
            {
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Loading.Detailed.Medium"),
            };
            loadingAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingVisible"));

            var fieldsLayout = new StackLayout
            {
                Spacing = 10d,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            fieldsLayout.Children.Add(emailInputLayout);
            fieldsLayout.Children.Add(orLabel);
            fieldsLayout.Children.Add(mobileGrid);
            fieldsLayout.Children.Add(loadingAnimation);

            // Actions
            var submitButton = new SfButton
            {
                AutomationId = "LoginButton",
                StyleId = "LoginButton",
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Button.Default"),
                Text = "Submit",
            };
            submitButton.SetBinding(SfButton.CommandProperty, new Binding("SubmitClickCommand"));
            submitButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsContentVisible"));
            LoginButton = submitButton;

            var contactSupportLabel = new Label
            {
                AutomationId = "ForgotPasswordGesture",
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Label.Link"),
                Text = "Having trouble? Contact Support",
            };
            contactSupportLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsContentVisible"));
            var contactSupportGesture = new TapGestureRecognizer();
            contactSupportGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ContactSupportClickCommand"));
            contactSupportLabel.GestureRecognizers.Add(contactSupportGesture);

            var actionsLayout = new StackLayout
            {
                Margin = new Thickness(0d, 20d, 0d, 0d),
                Spacing = 20d,
                VerticalOptions = LayoutOptions.EndAndExpand,
            };
            actionsLayout.Children.Add(submitButton);
            actionsLayout.Children.Add(contactSupportLabel);

            // Form
            var formLayout = new StackLayout
            {
                Spacing = 10d,
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.StackLayout.Form"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = Device.RuntimePlatform == Device.Android
                    ? new Thickness(15, 10, 15, 20)
                    : Device.RuntimePlatform == Device.iOS
                        ? new Thickness(15, 10, 15, 60)
                        : default(Thickness),
            };
            formLayout.Children.Add(headingLayout);
            formLayout.Children.Add(fieldsLayout);
            formLayout.Children.Add(actionsLayout);

            var formFrame = new Frame
            {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                Padding = new Thickness(0d),
                BackgroundColor = (Color)FindStaticResource("ValdaDor.Color.White"),
                CornerRadius = 30f,
                HasShadow = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = formLayout,
            };

            var logoImage = new Image
            {
                Style = (Style)FindStaticResource("ValdaDor.Images.Logo.Dark"),
            };

            var rootLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            rootLayout.Children.Add(logoImage);
            rootLayout.Children.Add(formFrame);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = rootLayout,
            };

            Content = new ContentView
            {
                Content = scrollView,
            };
        }

        private object FindStaticResource(string key)
        {
            // A key defined on the page takes precedence over the same key in application
            // resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Throws if the key exists in neither dictionary; TryGetValue also searches the
            // compiled merged dictionaries, which the indexer skips.
            return Application.Current.Resources.TryGetValue(key, out value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
