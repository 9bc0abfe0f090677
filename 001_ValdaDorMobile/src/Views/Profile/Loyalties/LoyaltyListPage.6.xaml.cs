/*
 * Shows a loyalty list page whose list view, declared in XAML, gets an item template built in code
 * that stacks three labels bound to each loyalty's vendor name, type and number.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.SfListView.XForms;

using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Loyalties;

namespace ValdaDor.Mobile.Views.Profile.Loyalties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyListPage : ValdaDorPageBase<LoyaltyListViewModel>
    {
        /// <summary>
        /// Looked up by name in the constructor after InitializeComponent, so the XAML must
        /// give the list view a matching name.
        /// </summary>
        SfListView memberListSfListView;

        public LoyaltyListPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because named elements exist only once the
            // XAML has loaded.
            memberListSfListView = this.FindByName<SfListView>("memberListSfListView");

            // Setting the template here replaces any template the XAML assigned.
            memberListSfListView.ItemTemplate = CreateLoyaltyTemplate();
        }

        static DataTemplate CreateLoyaltyTemplate()
        {
            // The list view calls this factory to build item views, and their bindings resolve
            // against each item's BindingContext.
            return new DataTemplate(() =>
            {
                var vendorNameLabel = new Label();
                // Using nameof keeps the binding paths matched to the property names when those
                // properties are renamed.
                vendorNameLabel.SetBinding(Label.TextProperty, nameof(UserLoyalty.VendorName));

                var typeLabel = new Label();
                typeLabel.SetBinding(Label.TextProperty, nameof(UserLoyalty.Type));

                var numberLabel = new Label();
                numberLabel.SetBinding(Label.TextProperty, nameof(UserLoyalty.Number));

                return new StackLayout
                {
                    Children = { vendorNameLabel, typeLabel, numberLabel }
                };
            });
        }
    }
}
