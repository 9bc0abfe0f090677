/*
 * Holds the observable list of a user's saved documents for display; it has no validation rules,
 * and Validate always returns true.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class UserDocumentListContext : BaseModelContext
    {
        public ObservableCollection<UserDocument> DocumentList = new ObservableCollection<UserDocument>();

        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            return true;
        }
    }
}
