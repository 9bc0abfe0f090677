/*
 * Ticket direction. Return is 2 here but 0 in FlightType.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum TicketType : short
    {
        OneWay = 1,
        Return = 2
    }
}
