/*
 * Builds the contact details page in code: InitializeComponent assembles the content from form
 * rows and ends with a friendly hours block. CreateFriendlyHoursLayout stacks two time fields, a
 * loading indicator and a save button, all bound by path to the page's binding context.
 * CreateTimeField builds one time field whose parts bind to sub-properties of the named property,
 * so that property must expose Instructions, Value.DisplayValue, Placeholder, ValidationCommand,
 * Errors and HasErrors.
 */
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using ValdaDor.Mobile.Platform.Models.Validation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfChart.XForms;
using Prism.Commands;
using Xamarin.CommunityToolkit.Behaviors;
namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    public partial class ContactDetailsPage : ValdaDor.Mobile.Platform.Base.View.ValdaDorPageBase<ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails.ContactDetailsViewModel>
    {
        /// <summary>
        /// The argument order sets the on-screen order, and the friendly hours block is appended
        /// last.
        /// </summary>
        private void InitializeComponent()
        {
            Content = ProfileForm.Page(
                ProfileForm.Entry("Email"),
                ProfileForm.Entry("EmailAddressCc"),
                ProfileForm.Choice("Mobile Country", "MobileCountry", "SelectCountryClickCommand", true),
                ProfileForm.Entry("MobileNumber"),
                ProfileForm.Choice("Work Country", "WorkCountry", "SelectCountryClickCommand", true),
                ProfileForm.Entry("WorkNumber"),
                ProfileForm.Toggle("Friendly Hours Sms", "FriendlyHoursSms"),
                ProfileForm.Toggle("Friendly Hours Email", "FriendlyHoursEmail"),
                CreateFriendlyHoursLayout());
        }

        private View CreateFriendlyHoursLayout()
        {
            var layout = new StackLayout();
            // Start comes before End, so the start time shows above the end time.
            layout.Children.Add(CreateTimeField(nameof(ContactDetailsViewModel.FriendlyHoursStart)));
            layout.Children.Add(CreateTimeField(nameof(ContactDetailsViewModel.FriendlyHoursEnd)));

            var loadingIndicator = new ActivityIndicator();
            // Both IsRunning and IsVisible follow IsLoadingVisible, so the indicator is hidden
            // whenever it is not spinning.
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ContactDetailsViewModel.IsLoadingVisible), BindingMode.TwoWay);
            loadingIndicator.SetBinding(IsVisibleProperty, nameof(ContactDetailsViewModel.IsLoadingVisible), BindingMode.TwoWay);
            layout.Children.Add(loadingIndicator);

            var saveButton = new Button { Text = "Save Profile" };
            saveButton.SetBinding(Button.CommandProperty, nameof(ContactDetailsViewModel.SaveProfileClickCommand));
            layout.Children.Add(saveButton);

            return layout;
        }

        private View CreateTimeField(string field)
        {
            var instructionsLabel = new Label();
            instructionsLabel.SetBinding(Label.TextProperty, field + ".Instructions", BindingMode.TwoWay);

            // The entry is read-only, so the time can only be changed by the tap gesture below.
            var valueEntry = new Entry { IsReadOnly = true };
            valueEntry.SetBinding(Entry.TextProperty, field + ".Value.DisplayValue", BindingMode.TwoWay);
            valueEntry.SetBinding(Entry.PlaceholderProperty, field + ".Placeholder", BindingMode.TwoWay);

            // Validation runs when the entry loses focus.
            var validationBehavior = new EventToCommandBehavior { EventName = nameof(Entry.Unfocused) };
            validationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, field + ".ValidationCommand", BindingMode.TwoWay);
            valueEntry.Behaviors.Add(validationBehavior);

            var selectTimeGesture = new TapGestureRecognizer();
            selectTimeGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ContactDetailsViewModel.SelectTimeClickCommand));
            // The command parameter is the field object itself, such as FriendlyHoursStart, so one
            // command can serve both time fields.
            selectTimeGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, field, BindingMode.TwoWay);
            valueEntry.GestureRecognizers.Add(selectTimeGesture);

            var errorsLayout = new StackLayout();
            BindableLayout.SetItemTemplate(errorsLayout, new DataTemplate(() =>
            {
                var errorLabel = new Label { TextColor = Color.Red };
                // The "." path binds each label to the error item itself.
                errorLabel.SetBinding(Label.TextProperty, ".");
                return errorLabel;
            }));
            errorsLayout.SetBinding(BindableLayout.ItemsSourceProperty, field + ".Errors", BindingMode.TwoWay);
            // The error list is shown only while HasErrors is true.
            errorsLayout.SetBinding(IsVisibleProperty, field + ".HasErrors", BindingMode.TwoWay);

            var fieldLayout = new StackLayout();
            fieldLayout.Children.Add(instructionsLabel);
            fieldLayout.Children.Add(valueEntry);
            fieldLayout.Children.Add(errorsLayout);
            return fieldLayout;
        }
    }
}
