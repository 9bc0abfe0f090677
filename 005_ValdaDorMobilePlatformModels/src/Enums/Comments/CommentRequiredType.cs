/*
 * Contexts that can require a comment, as shorts from 1 to 4; an unset value of 0 matches no
 * member.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Comments
{
    public enum CommentRequiredType: short
    {
        Booking = 1,
        Approval = 2,
        TravelRequestForm = 3,
        TripManager = 4
    }
}
