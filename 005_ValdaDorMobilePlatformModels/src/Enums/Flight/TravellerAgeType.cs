/*
 * Classifies travellers by age band; Adult is 0 and thus the default.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Flight
{
    public enum TravellerAgeType
    {
        Adult = 0,
        Child = 1,
        Infant = 2,
    }
}
