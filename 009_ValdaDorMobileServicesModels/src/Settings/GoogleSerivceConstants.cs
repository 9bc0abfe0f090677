namespace ValdaDor.Mobile.Services.Models.Settings
{
    /// <summary>
    /// Paths of the maps place and geocode services, relative to the configured maps domain (which
    /// ends in a slash).
    /// </summary>
    public static class GoogleSerivceConstants
    {
        public static string GetPlaceById()
        {
            return "place/details/json";
        }

        public static string AutoCompleteSearchPlacesUrl()
        {
            return "place/autocomplete/json";
        }

        public static string GeocodeUrl()
        {
            return "geocode/json";
        }
    }
}
