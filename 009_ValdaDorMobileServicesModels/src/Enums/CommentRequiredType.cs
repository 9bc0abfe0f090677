/*
 * Contexts in which a comment can be required, numbered one to four.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum CommentRequiredType : short
    {
        Booking = 1,
        Approval = 2,
        TravelRequestForm = 3,
        TripManager = 4
    }
}
