/*
 * Aircraft described by a type string and a display name.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class Aircraft
    {
        public string Type { get; set; }
        public string Name { get; set; }
    }
}
