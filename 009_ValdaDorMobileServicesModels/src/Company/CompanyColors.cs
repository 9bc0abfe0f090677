/*
 * Carries the colour settings a company specifies for the app's general area, menu strip and menu
 * buttons, each held as a string with no format checked here.
 */
namespace ValdaDor.Mobile.Services.Models.Company
{
    /// <summary>
    /// Colors specified by the travel management company
    /// </summary>
    public class CompanyColors
    {
        public string GeneralBackgroundColor { get; set; }
        public string GeneralFontColor { get; set; }
        public string MenuStripFontColor { get; set; }
        public string MenuStripBackgroundColor { get; set; }
        public string MenuButtonBackgroundColor { get; set; }
        public string MenuButtonFontColor { get; set; }
        /// <summary>
        /// Hover colours exist for menu buttons only, not for the menu strip.
        /// </summary>
        public string MenuButtonHoverBackgroundColor { get; set; }
        public string MenuButtonBorderColor { get; set; }
        public string MenuButtonHoverFontColor { get; set; }
    }
}
