/*
 * Plain holder of a user's id, name, email and phone, with Id -1, empty strings by default and no
 * change notification.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile
{
    public class UserBasicDetail
    {
        public int Id { get; set; } = -1;
        public string Name { get; set; } = "";
        public string Email { get; set; } = "";
        public string PhoneNumber { get; set; } = "";
    }
}
