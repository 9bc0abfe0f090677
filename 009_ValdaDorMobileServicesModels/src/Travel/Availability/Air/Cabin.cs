/*
 * Cabin with an Id, a description and a code, held by Class.Cabin.
 */
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class Cabin
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
    }
}
