/*
 * Classifies connections by stops; members start at 1, so a default value of 0 matches none.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Flight
{
    public enum FlightConnectionType : short
    {
        Direct = 1,
        SingleStopOnly = 2,
        MultipleStops = 3
    }
}
