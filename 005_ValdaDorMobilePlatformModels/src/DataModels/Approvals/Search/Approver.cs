/*
 * Represents an approver as a bindable picker entry, each setter raising PropertyChanged through
 * SetProperty when the value changes; Id defaults to -1 and every string to empty.
 */
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Search
{
    public class Approver : Prism.Mvvm.BindableBase, IGroupedPickerValue
    {
        #region Fields
        private int _id = -1;
        private string _firstName = "";
        private string _lastName = "";
        private string _emailAddress = "";
        private string _displayValue = "";
        private string _group = "";
        private string _icon = "";
        #endregion

        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { SetProperty(ref _firstName, value); }
        }

        public string LastName
        {
            get { return _lastName; }
            set { SetProperty(ref _lastName, value); }
        }

        public string EmailAddress
        {
            get { return _emailAddress; }
            set { SetProperty(ref _emailAddress, value); }
        }

        /// <summary>
        /// Stored on its own rather than built from FirstName and LastName, so whoever fills the
        /// model must set it or it stays empty.
        /// </summary>
        public string DisplayValue
        {
            get { return _displayValue; }
            set { SetProperty(ref _displayValue, value); }
        }
        
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        /// <summary>
        /// The group key is a plain stored string, like Icon; neither is derived from other
        /// properties here.
        /// </summary>
        public string Group
        {
            get { return _group; }
            set { SetProperty(ref _group, value); }
        }
    }
}
