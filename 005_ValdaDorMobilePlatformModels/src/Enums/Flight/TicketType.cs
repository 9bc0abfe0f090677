/*
 * Numbers OneWay 1 and Return 2, unlike FlightType's 1 and 0, so casting between the two
 * mismatches.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Flight
{
    public enum TicketType : short
    {
        OneWay = 1,
        Return = 2,

    }
}
