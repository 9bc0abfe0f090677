/*
 * Holds one postal address of a user as a bindable model: street lines, suburb, city, province,
 * postal and country codes, coordinates, a default flag and an optional company link. Every setter
 * goes through Prism's SetProperty, so a bound view is notified when a value actually changes. The
 * same object also carries a collection of map markers and a delete command, which lets a view
 * bind to these alongside the address data.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Maps;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile {
    public class UserAddress : BindableBase {
        private int _id;
        private bool _isDefault;
        private string _type;
        private string _typeDesc;
        private string _address1;
        private string _address2;
        private string _address3;
        private string _suburb;
        private string _city;
        private string _postalCode;
        private string _countryCode;
        /// <summary>
        /// Coordinates are plain doubles. An address without a location therefore reads as 0, 0 and
        /// cannot be told apart from a real point at that position.
        /// </summary>
        private double _latitude;
        private double _longitude;
        private int _provinceId;
        private string _province;
        /// <summary>
        /// CompanyId is the only nullable field. It starts null and stays null until a caller sets
        /// it.
        /// </summary>
        private int? _companyId;
        private string _fullAddress;
        private ObservableCollection<ExtendedMapMarker> _pins;

        private ICommand _deleteCommand;

        /// <summary>
        /// Gives every string an empty value instead of null, so callers can use string methods on
        /// a new instance without a null check. Id and ProvinceId start at -1 while the coordinates
        /// start at 0, so an unassigned id must be tested against -1.
        /// </summary>
        public UserAddress() {
            _id = -1;
            _isDefault = false;
            _type = "";
            _typeDesc = "";
            _address1 = "";
            _address2 = "";
            _address3 = "";
            _suburb = "";
            _city = "";
            _postalCode = "";
            _countryCode = "";
            _latitude = 0;
            _longitude = 0;
            _provinceId = -1;
            _province = "";
            _companyId = null;
            _fullAddress = "";

            // Pins is created here, so a bound map starts with an empty collection. Adding markers
            // raises the collection's own change events, while replacing it through the Pins
            // setter raises PropertyChanged for Pins.
            _pins = new ObservableCollection<ExtendedMapMarker>();
            // DeleteCommand stays null until the owner assigns one, so anything executing it must
            // check for null first.
            _deleteCommand = null;

        }

        public int Id {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public bool IsDefault {
            get => _isDefault;
            set => SetProperty(ref _isDefault, value);
        }

        public string Type {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public string TypeDesc {
            get => _typeDesc;
            set => SetProperty(ref _typeDesc, value);
        }

        public string Address1 {
            get => _address1;
            set => SetProperty(ref _address1, value);
        }

        public string Address2 {
            get => _address2;
            set => SetProperty(ref _address2, value);
        }

        public string Address3 {
            get => _address3;
            set => SetProperty(ref _address3, value);
        }

        public string Suburb {
            get => _suburb;
            set => SetProperty(ref _suburb, value);
        }

        public string City {
            get => _city;
            set => SetProperty(ref _city, value);
        }

        public string PostalCode {
            get => _postalCode;
            set => SetProperty(ref _postalCode, value);
        }

        public string CountryCode {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        public double Latitude {
            get => _latitude;
            set => SetProperty(ref _latitude, value);
        }

        public double Longitude {
            get => _longitude;
            set => SetProperty(ref _longitude, value);
        }

        public int ProvinceId {
            get => _provinceId;
            set => SetProperty(ref _provinceId, value);
        }

        public string Province {
            get => _province;
            set => SetProperty(ref _province, value);
        }

        public int? CompanyId {
            get => _companyId;
            set => SetProperty(ref _companyId, value);
        }

        public string FullAddress {
            get => _fullAddress;
            set => SetProperty(ref _fullAddress, value);
        }


        public ObservableCollection<ExtendedMapMarker> Pins {
            get => _pins;
            set => SetProperty(ref _pins, value);
        }

        public ICommand DeleteCommand {
            get => _deleteCommand;
            set => SetProperty(ref _deleteCommand, value);
        }
    }
}
