/*
 * Topic of a push notification, numbered one to thirteen from booking through general.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum PushCategoryType
    {
        Booking = 1,
        Itinerary = 2,
        TravelUpdate = 3,
        Approval = 4,
        Expense = 5,
        Finance = 6,
        Payment = 7,
        Profile = 8,
        Security = 9,
        Marketing = 10,
        News = 11,
        Feedback = 12,
        General = 13
    }
}
