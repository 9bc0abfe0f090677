/*
 * Flight stop count: direct, one stop, or more.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum FlightConnectionType : short
    {
        Direct = 0,
        SingleStop = 1,
        MultiStop = 2
    }
}
