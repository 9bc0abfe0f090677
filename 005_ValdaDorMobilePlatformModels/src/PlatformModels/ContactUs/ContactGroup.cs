using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.ContactUs;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.ContactUs
{
    /// <summary>
    /// A titled group of contact details on the contact-us screen. It starts with the details
    /// passed in, or none.
    /// </summary>
    public class ContactGroup : BindableBase
    {
        /// <summary>
        /// Name is never null after construction; a null argument becomes an empty string.
        /// </summary>
        private string _name;
        private ContactGroupType _type;
        private ObservableCollection<ContactDetail> _contacts;

        public ContactGroup(string name, ContactGroupType type, IEnumerable<ContactDetail> contacts = null)
        {
            _name = name ?? "";
            _type = type;
            // The passed items are copied into a new collection, so later changes to the caller's
            // sequence do not show here. Without items, the collection starts empty.
            _contacts = contacts == null
                ? new ObservableCollection<ContactDetail>()
                : new ObservableCollection<ContactDetail>(contacts);
        }

        public string Name { get => _name; set => SetProperty(ref _name, value); }

        public ContactGroupType Type { get => _type; set => SetProperty(ref _type, value); }

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged for Contacts. Adding or removing
        /// items raises only the collection's own change events.
        /// </summary>
        public ObservableCollection<ContactDetail> Contacts { get => _contacts; set => SetProperty(ref _contacts, value); }
    }
}
