/*
 * Holds the data for a home screen: upcoming trips as travel cart summaries and the home
 * navigation menu items. Both lists start empty, there are no validation rules and Validate
 * returns true.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Misc
{
    public class HomeContext : BaseModelContext
    {
        public ObservableCollection<TravelCartSummary> UpcomingTrips = new ObservableCollection<TravelCartSummary>();

        public ObservableCollection<HomeNavigationMenuItemBase> NavigationMenuItems = new ObservableCollection<HomeNavigationMenuItemBase>();

        #region Public members

        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            return true;
        }

        #endregion
    }
}
