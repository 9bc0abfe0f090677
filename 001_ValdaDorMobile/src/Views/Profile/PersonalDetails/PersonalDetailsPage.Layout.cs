/*
 * Builds the personal details form in code and binds its controls to view model properties by
 * string path. InitializeComponent first binds page-level state, then passes the field views to
 * ProfileForm.Page. Title and first name are each built here as a stack of input, instructions and
 * error list, and they run a validation command when the input loses focus.
 */
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    public partial class PersonalDetailsPage : ValdaDorPageBase<PersonalDetailsViewModel>
    {
        /// <summary>
        /// Nickname's error list is a separate argument, placed directly after the Nickname entry.
        /// </summary>
        private void InitializeComponent()
        {
            BindPageState();
            Content = ProfileForm.Page(
                CreateTitleField(),
                CreateFirstNameField(),
                ProfileForm.Entry("Nickname"),
                CreateNicknameErrors(),
                ProfileForm.Entry("LastName"),
                ProfileForm.Choice("Gender", "Gender", "SelectGenderClickCommand"),
                ProfileForm.Toggle("SA Citizen", "IsSaCitizen"),
                ProfileForm.Entry("IdNumber"),
                ProfileForm.Choice("Country", "Country", "SelectCountryClickCommand"),
                ProfileForm.Choice("Date Of Birth", "DateOfBirth", "SelectDateOfBirthClickCommand", shown: ".Value"),
                ProfileForm.Toggle("Send Sms", "SendSms"),
                ProfileForm.Action("Save Profile", "SaveProfileClickCommand"));
        }

        /// <summary>
        /// String paths resolve against the page's binding context whenever it is set. A misspelled
        /// path only fails quietly at runtime, not at compile time.
        /// </summary>
        private void BindPageState()
        {
            this.SetBinding(PageTitleProperty, "PageTitle");
            this.SetBinding(HasBackButtonProperty, "HasBackButton");
            this.SetBinding(HasNavigationBarProperty, "HasNavigationBar");
            this.SetBinding(IsNoContentVisibleProperty, "IsNoContentVisible");
            this.SetBinding(IsLoadingVisibleProperty, "IsLoadingVisible");
            this.SetBinding(IsContentVisibleProperty, "IsContentVisible");
        }

        private View CreateTitleField()
        {
            var placeholder = new Label();
            placeholder.SetBinding(Label.TextProperty, "Title.Placeholder");

            var selector = new Button();
            // When Title.Value is null, this path yields nothing and the button text stays empty.
            selector.SetBinding(Button.TextProperty, "Title.Value.DisplayValue");
            selector.SetBinding(Button.CommandProperty, "SelectTitleClickCommand");

            var validation = new EventToCommandBehavior { EventName = "Unfocused" };
            // This path resolves against the inherited binding context.
            validation.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("Title.ValidationCommand"));
            selector.Behaviors.Add(validation);

            var instructions = new Label();
            instructions.SetBinding(Label.TextProperty, "Title.Instructions");

            var errors = CreateErrorList("Title.Errors", "Title.HasErrors");

            return new StackLayout
            {
                Children = { placeholder, selector, instructions, errors }
            };
        }

        private View CreateFirstNameField()
        {
            var entry = new Entry();
            entry.SetBinding(Entry.PlaceholderProperty, "FirstName.Placeholder");
            // Entry.Text binds two-way by default, so typing writes back into FirstName.Value.
            entry.SetBinding(Entry.TextProperty, "FirstName.Value");

            var validation = new EventToCommandBehavior { EventName = "Unfocused" };
            validation.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("FirstName.ValidationCommand"));
            entry.Behaviors.Add(validation);

            var instructions = new Label();
            instructions.SetBinding(Label.TextProperty, "FirstName.Instructions");

            var errors = CreateErrorList("FirstName.Errors", "FirstName.HasErrors");

            return new StackLayout
            {
                Children = { entry, instructions, errors }
            };
        }

        /// <summary>
        /// Unlike CreateErrorList, this list has no IsVisible binding, so it stays in the layout
        /// even when it has no errors.
        /// </summary>
        private View CreateNicknameErrors()
        {
            var errors = new StackLayout();
            BindableLayout.SetItemTemplate(errors, new DataTemplate(() =>
            {
                var error = new Label();
                error.SetBinding(Label.TextProperty, ".");
                return error;
            }));
            errors.SetBinding(BindableLayout.ItemsSourceProperty, "Nickname.Errors");
            return errors;
        }

        /// <summary>
        /// Each string in the bound collection becomes one Label through the "." path. The whole
        /// list is hidden whenever the hasErrorsPath value is false.
        /// </summary>
        private static View CreateErrorList(string errorsPath, string hasErrorsPath)
        {
            var errors = new StackLayout();
            BindableLayout.SetItemTemplate(errors, new DataTemplate(() =>
            {
                var error = new Label();
                error.SetBinding(Label.TextProperty, ".");
                return error;
            }));
            errors.SetBinding(BindableLayout.ItemsSourceProperty, errorsPath);
            errors.SetBinding(VisualElement.IsVisibleProperty, hasErrorsPath);
            return errors;
        }
    }
}
