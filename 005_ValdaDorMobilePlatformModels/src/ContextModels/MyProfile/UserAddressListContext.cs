/*
 * Holds the user's addresses in an ObservableCollection so a bound list follows additions and
 * removals; it defines no rules, and Validate always returns true whatever the collection holds.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.Validation;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class UserAddressListContext : BaseModelContext
    {
        public ObservableCollection<UserAddress> AddressList = new ObservableCollection<UserAddress>();

        public override void AddValidations()
        {            
        }

        public override bool Validate()
        {            
            return true;
        }
    }
}
