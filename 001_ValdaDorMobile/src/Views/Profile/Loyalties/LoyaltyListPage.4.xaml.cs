/*
 * Code-behind for the loyalty list page, typed to LoyaltyListViewModel, which loads its XAML
 * layout and then applies an Android-only layout setting to the list.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Loyalties;
using ValdaDor.Mobile.Views.Templates.Pages;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Loyalties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyListPage : ValdaDorPageBase<LoyaltyListViewModel>
    {
        public LoyaltyListPage()
        {
            InitializeComponent();
         
            // Runs after InitializeComponent, which assigns listViewLoyalty from the XAML; before
            // that call the field is null.
            listViewLoyalty.On<Xamarin.Forms.PlatformConfiguration.Android>().SetExtraLayoutSpace(0, 400);
        }
    }
}
