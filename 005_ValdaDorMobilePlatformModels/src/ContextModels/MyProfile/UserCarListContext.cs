/*
 * Holds the user's cars in an ObservableCollection for a bound list; there are no rules, and
 * Validate always returns true, so this context never fails validation.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.Validation;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class UserCarListContext : BaseModelContext
    {
        public ObservableCollection<UserCar> CarList = new ObservableCollection<UserCar>();

        public override void AddValidations()
        {
        }

        public override bool Validate()
        {            
            return true;
        }
    }
}
