/*
 * Builds the tabs of a tabbed main page from the view model's navigation menu items and keeps them
 * in step with that collection. The constructor takes the view model from the binding context that
 * the XAML sets, subscribes to collection changes, then appends one tab for each item already
 * present. addPageToStack maps an item's menu type to a page, hides that page's back button and
 * navigation bar, wraps it in a NavigationPage with a font glyph icon and title, and inserts or
 * appends it. Tab positions are assumed to match item positions in the collection.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;
using ValdaDor.Mobile.Platform.Renders.TabbedPage;
using ValdaDor.Mobile.Platform.ViewModels.AppCore;
using ValdaDor.Mobile.Platform.ViewModels.Approvals;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using ValdaDor.Mobile.Platform.ViewModels.General;
using ValdaDor.Mobile.Platform.ViewModels.Travel;
using ValdaDor.Mobile.Views.Approvals;
using ValdaDor.Mobile.Views.ExpenseClaims.Summary;
using ValdaDor.Mobile.Views.General;
using ValdaDor.Mobile.Views.Travel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.AppCore
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppMainPage : MainAppTabbedPage
    {
        public AppMainViewModel ViewModel { get; set; }
        
        public AppMainPage()
        {
            InitializeComponent();
            // The lines after this dereference ViewModel, so the XAML must set an AppMainViewModel
            // as binding context.
            if (BindingContext is AppMainViewModel viewModel)
                ViewModel = viewModel;

            // Subscribing before the initial loop means later edits are mirrored, while the
            // existing items are added by the loop rather than by events.
            ViewModel.NavigationMenuItems.CollectionChanged += (sender, args) =>
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Remove:
                        // Only one tab is removed, at the item's old index; this relies on tab
                        // order matching collection order.
                        Children.RemoveAt(args.OldStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Add:
                        // Only the first new item is turned into a tab, placed at the same index
                        // as in the collection. Replace, Move and Reset actions fall through with
                        // no change to the tabs.
                        addPageToStack(ViewModel.NavigationMenuItems[args.NewStartingIndex], args.NewStartingIndex);
                        break;
                }
            };
            
            // Appending in collection order is what makes tab indexes line up with item indexes
            // for later events.
            foreach (var item in ViewModel.NavigationMenuItems)
            {
                addPageToStack(item);
            }
        }

        private void addPageToStack(MainMenuNavigationItem item, int index = -1)
        {
            // Picks the entry of the platform-specific font resource whose platform list contains
            // the running platform; First throws if no entry matches.
            var fontFamily = ResourceDictionaryHelper.GetResourceValue<OnPlatform<string>>("ValdaDor.Mobile.Fonts.FontAwesome.Thin")
                .Platforms.First(x => x.Platform.Any(s => s == Device.RuntimePlatform));

            NavigationPage navPage = null;
            
            switch (item.MenuType)
            {
                case MainMenuItemType.Home:
                    var homePage = new HomePage();
                    ((HomeViewModel)homePage.BindingContext).HasBackButton = false;
                    ((HomeViewModel)homePage.BindingContext).HasNavigationBar = false;
                    
                    navPage = new NavigationPage(homePage);
                    break;
                case MainMenuItemType.Travel:
                    var travelMenuPage = new TravelMenuPage();
                    ((TravelMenuViewModel)travelMenuPage.BindingContext).HasBackButton = false;
                    ((TravelMenuViewModel)travelMenuPage.BindingContext).HasNavigationBar = false;

                    navPage = new NavigationPage(travelMenuPage);
                    break;
                case MainMenuItemType.Expense:
                    var expenseMenuPage = new ExpenseMenuPage();
                    ((ExpenseMenuViewModel)expenseMenuPage.BindingContext).HasBackButton = false;
                    ((ExpenseMenuViewModel)expenseMenuPage.BindingContext).HasNavigationBar = false;

                    navPage = new NavigationPage(expenseMenuPage);
                    break;
                case MainMenuItemType.Approval:
                    var approvalPage = new ApprovalTabsPage();
                    ((ApprovalTabsViewModel)approvalPage.BindingContext).HasBackButton = false;
                    ((ApprovalTabsViewModel)approvalPage.BindingContext).HasNavigationBar = false;

                    navPage = new NavigationPage(approvalPage);
                    break;
                case MainMenuItemType.AppMenu:
                    var appMenuPage = new AppMenuPage();
                    ((AppMenuViewModel)appMenuPage.BindingContext).HasBackButton = false;
                    ((AppMenuViewModel)appMenuPage.BindingContext).HasNavigationBar = false;

                    navPage = new NavigationPage(appMenuPage);
                    break;
                case MainMenuItemType.CenterActionButton:
                    // This menu type gets an empty placeholder page, so it still takes a tab slot.
                    var emptyPage = new ContentPage();

                    navPage = new NavigationPage(emptyPage);
                    break;
            }

            // Any menu type without a case above leaves navPage null, so each new menu type needs
            // its own case.
            if (navPage == null)
            {
                throw new ArgumentNullException(nameof(navPage), "Page is not setup correctly");
            }

            // The tab icon is drawn from the item's Icon glyph in the resolved font, coloured with
            // the shared charcoal resource.
            navPage.IconImageSource = new FontImageSource
            {
                FontFamily = fontFamily.Value.ToString(),
                Glyph = item.Icon,
                Color = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal")
            };
            navPage.Title = item.Title;

            try
            {
                // A non-negative index comes from an Add event; the default of -1 comes from the
                // initial load and appends.
                if (index >= 0)
                {
                    Children.Insert(index, navPage);
                }
                else
                {
                    Children.Add(navPage);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
