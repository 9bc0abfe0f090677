/*
 * Plain address details for a place: the picker fields from IPickerValue plus street, suburb,
 * city, province, country, postal code, coordinates, place id and a lodging flag. It has no change
 * notification; strings start empty, Id at -1 and coordinates at 0.
 */
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Google
{
	public class GoogleAddressDetailResult : IPickerValue
	{
		public int Id { get; set; } = -1;
		public string DisplayValue { get; set; } = "";
		public string Icon { get; set; } = "";

		public string Name { get; set; } = "";
		public string StreetAddress { get; set; } = "";
		public string Suburb { get; set; } = "";
		public string City { get; set; } = "";
		public string Province { get; set; } = "";
		public string CountryName { get; set; } = "";
		public string CountryCode { get; set; } = "";
		public string PostalCode { get; set; } = "";
		public double Latitude { get; set; } = 0;
		public double Longitude { get; set; } = 0;
		public string PlaceId { get; set; } = "";
		public bool IsLodging { get; set; } = false;
	}
}
