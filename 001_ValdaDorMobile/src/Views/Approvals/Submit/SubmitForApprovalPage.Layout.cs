/*
 * Builds the submit-for-approval page in code as a scroll view holding three sibling layouts for
 * loading, no content and content, each shown by its own view-model flag. The content form has a
 * notes editor validated on each text change, two bound approval-flow lists sharing one item
 * template, an acceptance check box and a submit button bound to a command. Styles and colours
 * come from FindStaticResource, which searches page resources before application resources.
 */
using Lottie.Forms;
using Prism.Behaviors;
using Prism.Mvvm;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Converters.Validation;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Submit;

namespace ValdaDor.Mobile.Views.Approvals.Submit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmitForApprovalPage : ValdaDorPageBase<SubmitForApprovalViewModel>
    {
        public SubmitForApprovalPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binding paths resolve against the view model that the locator autowires. The converters
        /// and the flow template go into page resources before any control uses them.
        /// </summary>
        private void InitializeComponent()
        {
            SubmitForApproval = this;
            StyleId = "SubmitForApproval";

            SetBinding(Page.TitleProperty, new Binding("PageTitle"));
            ViewModelLocator.SetAutowireViewModel(this, true);
            BackgroundColor = FindStaticResource<Color>("ValdaDor.Mobile.Controls.Page.BackgroundColor");
            SetBinding(NavigationPage.HasBackButtonProperty, new Binding("HasBackButton"));
            SetBinding(NavigationPage.HasNavigationBarProperty, new Binding("HasNavigationBar"));
            Visual = VisualMarker.Default;

            var firstValidationErrorConverter = new FirstValidationErrorConverter();
            var formErrorsEmptyToBoolValueConverter = new FormErrorsEmptyToBoolValueConverter();
            var isRequiredMultiValueConverter = new IsRequiredMultiValueConverter();
            Resources.Add("FirstValidationErrorConverter", firstValidationErrorConverter);
            Resources.Add("FormErrorsEmptyToBoolValueConverter", formErrorsEmptyToBoolValueConverter);
            Resources.Add("IsRequiredMultiValueConverter", isRequiredMultiValueConverter);

            var templateLoader = new ApprovalFlowSelectionTemplateLoader();
            var approvalFlowSelectionTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { approvalFlowSelectionTemplate, this };
            templateLoader.root = this;
            Resources.Add("ApprovalFlowSelectionTemplate", approvalFlowSelectionTemplate);

            // Loading state
            var loadingLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingVisible"));
            var loadingAnimation = new AnimationView
            {
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.Loading.Detailed")
            };
            loadingLayout.Children.Add(loadingAnimation);

            // No content state
            var noContentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            noContentLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNoContentVisible"));
            noContentLayout.Children.Add(new Image
            {
                HeightRequest = 200d,
                Source = ImageSource.FromFile("ic_no_items_found"),
                WidthRequest = 200d
            });
            noContentLayout.Children.Add(new Label
            {
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.Label.NoContext"),
                Text = "An unexpected error has occured. Please go back and try again."
            });

            // Content
            var contentLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsContentVisible"));

            var approvalAnimation = new AnimationView
            {
                AutoPlay = true,
                HeightRequest = 180d,
                HorizontalOptions = LayoutOptions.Center,
                RepeatMode = RepeatMode.Infinite,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 180d
            };
            approvalAnimation.SetValue(AnimationView.AnimationProperty, "approval.json");
            contentLayout.Children.Add(approvalAnimation);

            var formFrame = new Frame
            {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                Padding = new Thickness(0d),
                BackgroundColor = FindStaticResource<Color>("ValdaDor.Color.White"),
                CornerRadius = 30f,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsClippedToBounds = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var formLayout = new StackLayout
            {
                Spacing = 10d,
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.StackLayout.Form"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    formLayout.Margin = new Thickness(0d, 10d, 0d, 20d);
                    break;
                case Device.iOS:
                    formLayout.Margin = new Thickness(0d, 10d, 0d, 60d);
                    break;
            }

            // Heading
            var headingLayout = new StackLayout
            {
                Margin = new Thickness(15d, 0d, 15d, 0d),
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            headingLayout.Children.Add(new Label
            {
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.Label.Heading.Bold"),
                Text = "Submit for Approval"
            });
            var cartNameSpan = new Span();
            cartNameSpan.SetBinding(Span.TextProperty, new Binding("Details.CartName"));
            var formattedText = new FormattedString();
            formattedText.Spans.Add(new Span { Text = "Submit '" });
            formattedText.Spans.Add(cartNameSpan);
            formattedText.Spans.Add(new Span { Text = "' for Approval" });
            headingLayout.Children.Add(new Label
            {
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.Label.Paragraph"),
                TextColor = FindStaticResource<Color>("ValdaDor.Color.Grey60"),
                FormattedText = formattedText
            });
            formLayout.Children.Add(headingLayout);

            // Error message
            var errorMessageLabel = new Label
            {
                Margin = new Thickness(15d, 0d, 15d, 0d),
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.Label.ValidationErrorLabel")
            };
            errorMessageLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowErrorMessage"));
            errorMessageLabel.SetBinding(Label.TextProperty, new Binding("ErrorMessage"));
            formLayout.Children.Add(errorMessageLabel);

            // Notes to approver
            var notesInputLayout = new SfTextInputLayout
            {
                Margin = new Thickness(15d, 0d, 15d, 0d),
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.TextInputLayout.Primary")
            };
            notesInputLayout.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("NotesToApprover.Errors", converter: firstValidationErrorConverter));
            notesInputLayout.SetBinding(SfTextInputLayout.HasErrorProperty, new Binding("NotesToApprover.HasErrors"));
            notesInputLayout.SetBinding(SfTextInputLayout.HelperTextProperty, new Binding("NotesToApprover.Instructions", BindingMode.TwoWay));
            notesInputLayout.SetBinding(SfTextInputLayout.HintProperty, new Binding("NotesToApprover.Placeholder", BindingMode.TwoWay));

            var notesEditor = new Editor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                Keyboard = Keyboard.Text,
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.TextInputLayout.Editor")
            };
            notesEditor.SetBinding(Editor.TextProperty, new Binding("NotesToApprover.Value", BindingMode.TwoWay));
            var validationBehavior = new EventToCommandBehavior
            {
                EventName = "TextChanged"
            };
            validationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NotesToApprover.ValidationCommand"));
            notesEditor.Behaviors.Add(validationBehavior);
            notesInputLayout.InputView = notesEditor;
            formLayout.Children.Add(notesInputLayout);

            // Required approval flows
            formLayout.Children.Add(CreateFlowsHeader("ShowRequiredFlows", "Required Approval Flows"));
            formLayout.Children.Add(CreateFlowsList(approvalFlowSelectionTemplate, "RequiredFlows", "ShowRequiredFlows"));

            // Additional approval flows
            formLayout.Children.Add(CreateFlowsHeader("ShowOptionFlows", "Additional Approval Flows"));
            formLayout.Children.Add(CreateFlowsList(approvalFlowSelectionTemplate, "AdditionalFlows", "ShowOptionFlows"));

            // Acceptance
            var acceptanceLayout = new StackLayout
            {
                Margin = new Thickness(15d, 0d, 15d, 0d),
                Padding = new Thickness(0d),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start
            };
            acceptanceLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowSubmitApproval"));
            var acceptanceCheckBox = new CheckBox();
            acceptanceCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("AcceptedSubmission.Value"));
            acceptanceLayout.Children.Add(acceptanceCheckBox);
            var acceptanceLabel = new Label
            {
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.Label.Paragraph"),
                VerticalTextAlignment = TextAlignment.Center
            };
            acceptanceLabel.SetBinding(Label.TextProperty, new Binding("AcceptedSubmission.Placeholder"));
            acceptanceLayout.Children.Add(acceptanceLabel);
            formLayout.Children.Add(acceptanceLayout);

            var acceptanceErrorLabel = new Label
            {
                Margin = new Thickness(15d, 0d, 15d, 0d),
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.Label.ValidationErrorLabel")
            };
            acceptanceErrorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("AcceptedSubmission.Errors", converter: formErrorsEmptyToBoolValueConverter));
            acceptanceErrorLabel.SetBinding(Label.TextProperty, new Binding("AcceptedSubmission.Errors", converter: firstValidationErrorConverter));
            formLayout.Children.Add(acceptanceErrorLabel);

            // Submit
            var submitLayout = new StackLayout
            {
                Margin = new Thickness(0d, 20d, 0d, 0d),
                Spacing = 20d,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            submitLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowSubmitApproval"));
            var submitButton = new SfButton
            {
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.Button.Default"),
                Text = "Submit"
            };
            submitButton.SetBinding(SfButton.CommandProperty, new Binding("SubmitApprovalClickCommand"));
            submitLayout.Children.Add(submitButton);
            formLayout.Children.Add(submitLayout);

            formFrame.Content = formLayout;
            contentLayout.Children.Add(formFrame);

            var rootLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Children.Add(loadingLayout);
            rootLayout.Children.Add(noContentLayout);
            rootLayout.Children.Add(contentLayout);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = rootLayout
            };

            Content = new ContentView
            {
                Content = scrollView
            };
        }

        private StackLayout CreateFlowsHeader(string visibilityPath, string title)
        {
            // The negative horizontal margins let the grey band reach past the form's side insets.
            var headerLayout = new StackLayout
            {
                Margin = new Thickness(-30d, 0d, -30d, 0d),
                Padding = new Thickness(5d),
                BackgroundColor = FindStaticResource<Color>("ValdaDor.Color.Grey95"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            headerLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
            headerLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Style = FindStaticResource<Style>("ValdaDor.Icons.Label.Green"),
                Text = "\uF05A",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            });
            headerLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = FindStaticResource<Style>("ValdaDor.Mobile.Controls.Label.SubHeading.Bold"),
                Text = title,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            });
            return headerLayout;
        }

        private static StackLayout CreateFlowsList(DataTemplate itemTemplate, string itemsPath, string visibilityPath)
        {
            var flowsLayout = new StackLayout
            {
                Margin = new Thickness(15d, 0d, 15d, 0d)
            };
            BindableLayout.SetItemTemplate(flowsLayout, itemTemplate);
            // The same item template renders both the required and the additional flows; only the
            // bound collection and the visibility flag differ.
            flowsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(itemsPath));
            flowsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
            return flowsLayout;
        }

        private T FindStaticResource<T>(string key)
        {
            // A key found locally that holds another type falls through to the application lookup.
            if (Resources.TryGetValue(key, out var value) && value is T localValue)
            {
                return localValue;
            }

            if (Application.Current != null
                && Application.Current.Resources.TryGetValue(key, out value)
                && value is T applicationValue)
            {
                return applicationValue;
            }

            // Returns default of T when neither dictionary has a matching value, so a missing
            // style key yields null.
            return default;
        }
    }
}
