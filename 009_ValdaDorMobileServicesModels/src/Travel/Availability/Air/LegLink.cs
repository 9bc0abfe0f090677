/*
 * Holds only a leg Id, as listed in TicketOption.Legs.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class LegLink
    {
        public int Id { get; set; }
    }
}
