/*
 * Holds the contact group list for a contact screen, created empty at construction; it has no
 * validation rules and Validate returns true.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.PlatformModels.ContactUs;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Misc
{
    public class ContactUsContext : BaseModelContext
    {
        public ObservableCollection<ContactGroup> ContactDetailsList = new ObservableCollection<ContactGroup>();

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
