/*
 * Ancillary identified by Code and Name, with its cost held in the shared Total type.
 */
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class Ancillary
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public Total Total { get; set; }
    }
}
