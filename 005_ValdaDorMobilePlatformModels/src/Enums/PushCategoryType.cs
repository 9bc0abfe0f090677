/*
 * Push categories run contiguously from 0 to 19; Silent is 0, so a category left unset reads as
 * Silent rather than failing.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum PushCategoryType
    {
        Silent = 0,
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
        General = 13,
        NewChat = 14,
        UserInterest = 15,
        TripCancelled = 16,
        CustomContent = 17,
        AirTicket = 18,
        MfaVerification = 19
    }
}
