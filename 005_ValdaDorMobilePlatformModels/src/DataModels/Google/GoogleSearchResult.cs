/*
 * Picker entry for a search result, pairing display text and an icon with a place id.
 */
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Google
{
	public class GoogleSearchResult: IPickerValue
	{ 
		public int Id { get; set; } = -1;
		public string DisplayValue { get; set; } = "";
		public string Icon { get; set; } = "";
		public string PlaceId { get; set; } = "";
	}
}
