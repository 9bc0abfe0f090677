/*
 * Connects the personal-details page's controls to its view model and performs first-time setup.
 * OnAsyncViewModelInitialize sets the view model as the binding context. That triggers
 * OnBindingContextChanged, which binds each control through BindByName. BindByName finds a
 * BindableProperty by name through reflection. Initialization also writes the version footer and
 * renders the master banner.
 */
namespace ValdaDor.Mobile.Views.Profile.PersonalDetails
{
    using System.Reflection;
    using System.Threading.Tasks;
    using Prism.Commands;
    using ValdaDor.Mobile.Platform.Base.View;
    using ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails;
    using Xamarin.CommunityToolkit.UI.Views;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    using Syncfusion.SfNumericTextBox.XForms;
    using Xamarin.Forms.Xaml;
    using Syncfusion.XForms.Buttons;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalDetailsPage : ValdaDorPageBase<PersonalDetailsViewModel>
    {
        /// <summary>
        /// Each path is resolved against whatever object is the new binding context, so these
        /// bindings assume that context is a PersonalDetailsViewModel.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            BindByName(this.Country, "Label", "Country.Placeholder");
            BindByName(this.Country, "IsVerified", "IsVerified.Value");
            BindByName(this.Country, "Type", "SelectCountryClickCommand");
            BindByName(this.Country, "Text", "Country.Value.DisplayValue");
            BindByName(this.Country, "ValidationCommand", "Country.ValidationCommand");

            BindByName(this.DateOfBirth, "Errors", "DateOfBirth.Errors");
            BindByName(this.DateOfBirth, "HasErrors", "DateOfBirth.HasErrors");
            BindByName(this.DateOfBirth, "Instructions", "DateOfBirth.Instructions");
            BindByName(this.DateOfBirth, "Placeholder", "DateOfBirth.Placeholder");
            BindByName(this.DateOfBirth, "IsVerified", "IsVerified.Value");
            BindByName(this.DateOfBirth, "Type", "SelectDateOfBirthClickCommand");
            BindByName(this.DateOfBirth, "Text", "DateOfBirth.Value");
            BindByName(this.DateOfBirth, "ValidationCommand", "DateOfBirth.ValidationCommand");

            BindByName(this.SendToWhatsApp, "IsChecked", "SendSms.Value");
            BindByName(this.SendToWhatsApp, "Placeholder", "SendSms.Placeholder");
            BindByName(this.SendToWhatsApp, "Errors", "SendSms.Errors");
            BindByName(this.SendToWhatsApp, "Errors", "SendSms.Errors");

            // The loader's visibility follows IsLoadingVisible, and the save control is wired to
            // SaveProfileClickCommand.
            BindByName(this.LoaderView, "IsVisible", "IsLoadingVisible");
            BindByName(this.SaveProfile, "Type", "SaveProfileClickCommand");
        }

        public PersonalDetailsPage()
        {
            this.InitializeComponent();
        }

        protected override Task OnAsyncViewModelInitialize()
        {
            // Assigning the binding context here runs OnBindingContextChanged, so all control
            // bindings exist before the footer and banner are set.
            this.BindingContext = this.ViewModel;
            // The footer joins version and build, for example version 2.1.0 and build 45 give
            // "2.1.0 (45)".
            this.ViewModel.VersionNumberFooter = VersionTracking.CurrentVersion + " (" + VersionTracking.CurrentBuild + ")";
            // When CommonCommunicationService is null, no banner is rendered and initialization
            // continues.
            this.ViewModel.CommonCommunicationService?.RenderBanner(this.ViewModel.GetContent("MasterBanner"), null);
            return base.OnAsyncViewModelInitialize();
        }

        private static void BindByName(BindableObject target, string propertyName, string path)
        {
            if (target == null)
            {
                return;
            }

            // The convention appends "Property", so "IsVerified" looks up a public static
            // IsVerifiedProperty field; FlattenHierarchy also finds such fields declared on base
            // control classes.
            var field = target.GetType().GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            // If the field is absent or is not a BindableProperty, no binding is made and no error
            // is raised.
            if (field?.GetValue(null) is BindableProperty property)
            {
                target.SetBinding(property, path);
            }
        }
    }
}
