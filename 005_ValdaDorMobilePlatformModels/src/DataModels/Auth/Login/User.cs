/*
 * Holds a user's id, which starts at -1, together with name parts and an email address, all of
 * which start empty.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login
{
    public class User
    {
        public int Id { get; set; } = -1;
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        /// <summary>
        /// FullName is stored separately and is not built from FirstName and LastName.
        /// </summary>
        public string FullName { get; set; } = string.Empty;
        public string EmailAddress { get; set; } = string.Empty;
    }
}
