/*
 * Builds the address detail page in code. The page title is bound to the view model's PageTitle,
 * and the form rows and actions are bound by name to view model properties and commands. It also
 * defines a map marker template and a resource lookup that checks the page before the application.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Maps;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Address;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Address
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDetailPage : ValdaDorPageBase<AddressDetailViewModel>
    {
        public AddressDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Property and command names are passed as plain strings here, unlike the title binding,
        /// which uses nameof.
        /// </summary>
        private void InitializeComponent()
        {
            SetBinding(TitleProperty, nameof(AddressDetailViewModel.PageTitle));
            Content = ProfileForm.Page(
                ProfileForm.Choice("Type", "Type", "SelectAddressTypeClickCommand"),
                ProfileForm.Entry("TypeDescription"),
                ProfileForm.Toggle("Default", "IsDefault"),
                ProfileForm.Entry("Address1"),
                ProfileForm.Entry("Address2"),
                ProfileForm.Entry("Suburb"),
                ProfileForm.Entry("PostalCode"),
                ProfileForm.Entry("City"),
                ProfileForm.Choice("Country", "Country", "SelectCountryClickCommand"),
                ProfileForm.Choice("Province", "Province", "SelectProvinceClickCommand"),
                ProfileForm.Toggle("Link To Company", "LinkToCompany"),
                ProfileForm.Action("Search Google", "SearchGoogleClickCommand"),
                ProfileForm.Action("Save Address", "SaveAddressClickCommand"),
                ProfileForm.Action("Delete Address", "DeleteAddressClickCommand"));
        }

        private DataTemplate CreateMarkerTemplate()
        {
            // The factory runs once for each marker, and the label text is bound to that marker's
            // Icon.
            return new DataTemplate(() =>
            {
                var iconLabel = new Label
                {
                    Style = FindStaticResource("ValdaDor.Icons.Label.Green.Large") as Style
                };
                iconLabel.SetBinding(Label.TextProperty, nameof(ExtendedMapMarker.Icon));

                var markerLayout = new StackLayout
                {
                    Padding = new Thickness(-12d, -12d, 0d, 0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = false,
                    Spacing = 0d,
                    VerticalOptions = LayoutOptions.Center
                };
                markerLayout.Children.Add(iconLabel);

                return markerLayout;
            });
        }

        private object FindStaticResource(string key)
        {
            // Page resources win over application resources. When neither has the key, the result
            // is null, so the `as Style` cast leaves the label unstyled.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            object appValue = null;
            Application.Current?.Resources?.TryGetValue(key, out appValue);
            return appValue;
        }
    }
}
