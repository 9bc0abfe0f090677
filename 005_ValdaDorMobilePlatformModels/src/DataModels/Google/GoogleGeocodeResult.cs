/*
 * A place id with its latitude and longitude, both zero until set.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Google
{
	public class GoogleGeocodeResult
	{
		public string PlaceId { get; set; } = "";
		public double Latitude { get; set; } = 0;
		public double Longitude { get; set; } = 0;
	}
}
