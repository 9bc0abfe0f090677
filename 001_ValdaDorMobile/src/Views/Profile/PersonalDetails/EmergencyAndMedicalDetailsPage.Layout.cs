/*
 * Builds the emergency and medical details form in code. It stacks five validatable text fields
 * ahead of a medical aid section, which adds two more fields, a loading indicator and a save
 * button. Each field binds by path to a same-named view model property, through the bound page's
 * BindingContext.
 */
using System;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    public partial class EmergencyAndMedicalDetailsPage : ValdaDorPageBase<EmergencyAndMedicalDetailsViewModel>
    {
        private void InitializeComponent()
        {
            Content = ProfileForm.Page(
                CreateValidatableEntry(nameof(EmergencyAndMedicalDetailsViewModel.EmergencyContactName)),
                CreateValidatableEntry(nameof(EmergencyAndMedicalDetailsViewModel.EmergencyContactNumber)),
                CreateValidatableEntry(nameof(EmergencyAndMedicalDetailsViewModel.EmergencyContactEmail)),
                CreateValidatableEntry(nameof(EmergencyAndMedicalDetailsViewModel.DoctorsName)),
                CreateValidatableEntry(nameof(EmergencyAndMedicalDetailsViewModel.DoctorsNumber)),
                CreateMedicalAidSection());
        }

        private View CreateMedicalAidSection()
        {
            var medicalAidNameLayout = CreateValidatableEntry(nameof(EmergencyAndMedicalDetailsViewModel.MedicalAidName));
            var medicalAidNumberLayout = CreateValidatableEntry(nameof(EmergencyAndMedicalDetailsViewModel.MedicalAidNumber));

            // IsRunning stays true, so only the IsLoadingVisible binding shows or hides the
            // spinner.
            var loadingIndicator = new ActivityIndicator { IsRunning = true };
            loadingIndicator.SetBinding(IsVisibleProperty, nameof(EmergencyAndMedicalDetailsViewModel.IsLoadingVisible));

            var saveButton = new Button { Text = "Save" };
            saveButton.SetBinding(Button.CommandProperty, nameof(EmergencyAndMedicalDetailsViewModel.SaveProfileClickCommand));

            return new StackLayout
            {
                Children =
                {
                    medicalAidNameLayout,
                    medicalAidNumberLayout,
                    loadingIndicator,
                    saveButton
                }
            };
        }

        /// <summary>
        /// The named view model property must expose Value, ValidationCommand, Errors, HasErrors,
        /// Instructions and Placeholder. These paths are strings, so a missing member is not caught
        /// at compile time.
        /// </summary>
        private static SfTextInputLayout CreateValidatableEntry(string propertyName)
        {
            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, propertyName + ".Value");

            // Validation runs on every TextChanged, so errors refresh as the user types.
            var validationBehavior = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            validationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, propertyName + ".ValidationCommand");
            entry.Behaviors.Add(validationBehavior);

            var inputLayout = new SfTextInputLayout { InputView = entry };
            // Several errors are joined one per line; two messages show as two lines of error
            // text.
            inputLayout.SetBinding(SfTextInputLayout.ErrorTextProperty,
                new Binding(propertyName + ".Errors", converter: new ListToStringConverter { Separator = Environment.NewLine }));
            inputLayout.SetBinding(SfTextInputLayout.HasErrorProperty, propertyName + ".HasErrors");
            inputLayout.SetBinding(SfTextInputLayout.HelperTextProperty, propertyName + ".Instructions");
            inputLayout.SetBinding(SfTextInputLayout.HintProperty, propertyName + ".Placeholder");

            return inputLayout;
        }
    }
}
