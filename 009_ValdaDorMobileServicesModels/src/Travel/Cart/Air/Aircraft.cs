/*
 * An aircraft as two plain strings, its type and name.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Air
{
    public class Aircraft
    {
        public string Type { get; set; }
        public string Name { get; set; }
    }
}
