/*
 * Bindable search result for a user, usable as a grouped picker entry. It holds identity, contact
 * and status fields plus the picker-facing DisplayValue, Icon and Group, all plain stored strings.
 * IGroupedPickerValue and IPickerValue are implemented without explicit members, so the public
 * properties here satisfy them implicitly. Each setter raises PropertyChanged only when the value
 * changes.
 */
using System;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile
{
    public class UserSearchView : BindableBase, IGroupedPickerValue, IPickerValue
    {
        private DateTime? _dateOfBirth = null;
        private string _displayValue = "";
        private string _email = "";
        private string _employeeNo = "";
        private string _firstName = "";
        private string _group = "";
        private int _id = -1;
        private string _idNumber = "";
        private bool _isActive = false;
        private string _mobileNo = "";
        private bool _saCitizen = false;
        /// <summary>
        /// SearchValue and DisplayValue are set independently of FirstName, Surname and the other
        /// fields; changing a name does not rebuild either string.
        /// </summary>
        private string _searchValue = "";
        /// <summary>
        /// Status starts at 0 and IsActive at false; they are separate fields and neither setter
        /// changes the other.
        /// </summary>
        private int _status = 0;
        private string _surname = "";
        private string _icon = "";

        public int Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public string FirstName
        {
            get => _firstName;
            set => SetProperty(ref _firstName, value);
        }

        public string Surname
        {
            get => _surname;
            set => SetProperty(ref _surname, value);
        }

        public DateTime? DateOfBirth
        {
            get => _dateOfBirth;
            set => SetProperty(ref _dateOfBirth, value);
        }

        public bool SaCitizen
        {
            get => _saCitizen;
            set => SetProperty(ref _saCitizen, value);
        }

        public string IdNumber
        {
            get => _idNumber;
            set => SetProperty(ref _idNumber, value);
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string MobileNo
        {
            get => _mobileNo;
            set => SetProperty(ref _mobileNo, value);
        }

        public string EmployeeNo
        {
            get => _employeeNo;
            set => SetProperty(ref _employeeNo, value);
        }

        public string SearchValue
        {
            get => _searchValue;
            set => SetProperty(ref _searchValue, value);
        }

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        /// <summary>
        /// Group starts empty, so until set every new entry carries the same empty group value.
        /// </summary>
        public string Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }
    }
}
