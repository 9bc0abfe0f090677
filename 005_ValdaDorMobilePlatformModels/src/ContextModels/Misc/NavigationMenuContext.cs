/*
 * Holds the data for a main navigation menu: its items, the user's full name and email address,
 * and a flag and percentage for user behaviour. All fields start empty, false or zero, and
 * Validate returns true.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Misc
{
    public class NavigationMenuContext : BaseModelContext
    {
        public ObservableCollection<MainMenuNavigationItem> NavigationMenuItems = new ObservableCollection<MainMenuNavigationItem>();

        public string UserFullName = "";

        public string EmailAddress = "";

        public bool ShowUserBehaviour = false;

        public double UserBehaviourPercentage = 0;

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
