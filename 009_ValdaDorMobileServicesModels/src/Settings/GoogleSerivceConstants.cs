namespace ValdaDor.Mobile.Services.Models.Settings
{
    /// <summary>
    /// Address and paths of the maps place service. Paths are relative to BaseUrl, which ends in a
    /// slash.
    /// </summary>
    public static class GoogleSerivceConstants
    {
        private static readonly string _baseUrl = "https://maps.googleapis.com/maps/api/";

        public static string BaseUrl()
        {
            return _baseUrl;
        }

        public static string GetPlaceById()
        {
            return "place/details/json";
        }

        public static string AutoCompleteSearchPlacesUrl()
        {
            return "place/autocomplete/json";
        }
    }
}
