/*
 * Holds the minimum and current app versions as plain strings, one pair for Android and one for
 * iOS. No parsing or comparison is done here.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.Version
{
    public class AppVersion
    {
        public string MinimumAndroid { get; set; } = string.Empty;
        
        public string MinimumIos { get; set; } = string.Empty;
        
        public string CurrentAndroid { get; set; } = string.Empty; 
        
        public string CurrentIos { get; set; } = string.Empty;
    }
}
