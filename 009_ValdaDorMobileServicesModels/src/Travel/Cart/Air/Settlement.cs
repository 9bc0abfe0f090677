/*
 * Holds a settlement mode and its description as two strings.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Air
{
    public class Settlement
    {
        public string Mode { get; set; }
        public string Description { get; set; }
    }
}
