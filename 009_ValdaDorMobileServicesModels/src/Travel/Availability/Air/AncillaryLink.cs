/*
 * Holds only an ancillary Code, so a TicketOption can point at an Ancillary without copying it.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class AncillaryLink
    {
        public string Code { get; set; }
    }
}
