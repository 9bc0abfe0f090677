/*
 * Holds an address with a name, two address lines, city, country and country code, optional
 * coordinates and a Google place id. Changes raise PropertyChanged through SetProperty.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared
{
	public class Address : BindableBase
	{
		private string _name = "";
		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		private string _address1 = "";
		public string Address1
		{
			get => _address1;
			set => SetProperty(ref _address1, value);
		}

		private string _address2 = "";
		public string Address2
		{
			get => _address2;
			set => SetProperty(ref _address2, value);
		}

		private string _city = "";
		public string City
		{
			get => _city;
			set => SetProperty(ref _city, value);
		}

		private string _countryCode = "";
		public string CountryCode
		{
			get => _countryCode;
			set => SetProperty(ref _countryCode, value);
		}

		private string _country = "";
		public string Country
		{
			get => _country;
			set => SetProperty(ref _country, value);
		}

		/// <summary>
		/// Latitude and longitude are nullable but start at 0, so a new address reads as the point
		/// 0,0 rather than as having no location. Only an explicit null marks the coordinates as
		/// absent.
		/// </summary>
		private double? _latitude = 0;
		public double? Latitude
		{
			get => _latitude;
			set => SetProperty(ref _latitude, value);
		}

		private double? _longitude = 0;
		public double? Longitude
		{
			get => _longitude;
			set => SetProperty(ref _longitude, value);
		}

		private string _googlePlaceId = "";
		public string GooglePlaceId
		{
			get => _googlePlaceId;
			set => SetProperty(ref _googlePlaceId, value);
		}
	}
}
