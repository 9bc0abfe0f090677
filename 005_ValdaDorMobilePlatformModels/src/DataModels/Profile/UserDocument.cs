/*
 * Bindable record of a user's document: type, number, country, expiry, an attachment and a few
 * optional fields, plus display state for expiry. IsExpired, ExpiredText and ExpiredHeaderColor
 * are plain stored values; nothing in the class computes them from Expiry, so they stay in step
 * with it only if they are updated together.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile
{
    public class UserDocument : BindableBase
    {
        /// <summary>
        /// Starts as the Xamarin.Forms Color.Default, so until set the header uses the default
        /// colour rather than a specific one.
        /// </summary>
        private Color _expiredHeaderColor = Color.Default;
        private string _expiredText = "";
        private bool _isExpired = false;
        private int _id = -1;
        private string _type = "";
        private string _number = "";
        private string _countryCode = "";
        /// <summary>
        /// Nullable, so null stands apart from every real date and a document can have no expiry at
        /// all.
        /// </summary>
        private DateTime? _expiry = null;
        private bool _isDefault = false;
        private Attachment _attachment = null;
        private string _description = "";
        private string _country = "";
        /// <summary>
        /// DateAdministered starts null, and MultiEntryVisa has three states, null, true and false,
        /// with null as the starting value.
        /// </summary>
        private DateTime? _dateAdministered = null;
        private bool? _multiEntryVisa = null;
        /// <summary>
        /// Null until assigned from outside; the class holds the command but never creates or runs
        /// it.
        /// </summary>
        private ICommand _deleteCommand;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public string Number
        {
            get => _number;
            set => SetProperty(ref _number, value);
        }

        public string CountryCode
        {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        public DateTime? Expiry
        {
            get => _expiry;
            set => SetProperty(ref _expiry, value);
        }

        public bool IsDefault
        {
            get => _isDefault;
            set => SetProperty(ref _isDefault, value);
        }

        public Attachment Attachment
        {
            get => _attachment;
            set => SetProperty(ref _attachment, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string Country
        {
            get => _country;
            set => SetProperty(ref _country, value);
        }

        public DateTime? DateAdministered
        {
            get => _dateAdministered;
            set => SetProperty(ref _dateAdministered, value);
        }

        public bool? MultiEntryVisa
        {
            get => _multiEntryVisa;
            set => SetProperty(ref _multiEntryVisa, value);
        }

        public bool IsExpired
        {
            get => _isExpired;
            set => SetProperty(ref _isExpired, value);
        }

        public string ExpiredText
        {
            get => _expiredText;
            set => SetProperty(ref _expiredText, value);
        }

        public Color ExpiredHeaderColor
        {
            get => _expiredHeaderColor;
            set => SetProperty(ref _expiredHeaderColor, value);
        }

        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            set => SetProperty(ref _deleteCommand, value);
        }
    }
}
