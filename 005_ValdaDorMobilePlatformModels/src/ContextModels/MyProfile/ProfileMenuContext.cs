/*
 * Backs a profile menu screen with two observable lists, one of menu entries and one of search
 * entries, which callers fill and bind to. It registers no validation rules and its Validate
 * always reports success.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Misc;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class ProfileMenuContext : BaseModelContext
    {
        public ObservableCollection<ProfileMenuItem> NavigationListItem = new ObservableCollection<ProfileMenuItem>();
        public ObservableCollection<AppSearch> SearchProfileList = new ObservableCollection<AppSearch>();
        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            return true;
        }
    }
}
