/*
 * Represents one location entry for a grouped multi-line picker: id, name, code, country, city,
 * optional coordinates, a locality and a location type, plus display texts, group, icon and a
 * priority. Strings start empty, Id starts at -1, Locality starts at Local and Type at Airport, so
 * an instance never filled in already reports those two enum values. Every setter uses Prism's
 * SetProperty and notifies only on an actual change.
 */
using System;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search
{
    public class MasterLocation : BindableBase, IGroupedMultiPickerValue
    {
        private int _id = -1;
        private string _name = "";
        private string _code = "";
        private string _countryCode = "";
        private string _country = "";
        private string _city = "";

        private string _displayValue = "";
        private string _group = "";

        private Locality _locality = Locality.Local;
        private LocationType _type = LocationType.Airport;
        /// <summary>
        /// Longitude and Latitude are nullable and start null, so a location without coordinates is
        /// distinct from one at 0, 0. Callers check HasValue before using them.
        /// </summary>
        private double? _longitude;
        private double? _latitude;
        private string _secondDisplayValue = "";
        /// <summary>
        /// The Has flags are set independently of their texts. A caller has to set each flag
        /// together with its text for the extra line to be marked present.
        /// </summary>
        private bool _hasSecondDisplayValue = false;
        private string _thirdDisplayValue = "";
        private bool _hasThirdDisplayValue = false;
        private string _icon = "";

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        public string CountryCode
        {
            get => _countryCode;
            set => SetProperty(ref _countryCode, value);
        }

        public string Country
        {
            get => _country;
            set => SetProperty(ref _country, value);
        }

        public string City
        {
            get => _city;
            set => SetProperty(ref _city, value);
        }

        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        public string Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }

        public Locality Locality
        {
            get => _locality;
            set => SetProperty(ref _locality, value);
        }

        public LocationType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public double? Longitude
        {
            get => _longitude;
            set => SetProperty(ref _longitude, value);
        }

        public double? Latitude
        {
            get => _latitude;
            set => SetProperty(ref _latitude, value);
        }

        public string SecondDisplayValue
        {
            get => _secondDisplayValue;
            set => SetProperty(ref _secondDisplayValue, value);
        }

        public bool HasSecondDisplayValue
        {
            get => _hasSecondDisplayValue;
            set => SetProperty(ref _hasSecondDisplayValue, value);
        }

        public string ThirdDisplayValue
        {
            get => _thirdDisplayValue;
            set => SetProperty(ref _thirdDisplayValue, value);
        }

        public bool HasThirdDisplayValue
        {
            get => _hasThirdDisplayValue;
            set => SetProperty(ref _hasThirdDisplayValue, value);
        }

        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        /// <summary>
        /// Priority has no initializer and starts at 0, the int default, whereas Id starts at -1.
        /// </summary>
        private int _priority;

        public int Priority
        {
            get => _priority;
            set => SetProperty(ref _priority, value);
        }
    }
}
