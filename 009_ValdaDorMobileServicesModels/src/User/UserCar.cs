/*
 * A car a user has on record: make, model, colour and registration number.
 */
namespace ValdaDor.Mobile.Services.Models.User
{
    public class UserCar
    {
        public int Id { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Colour { get; set; }
        public string RegistrationNo { get; set; }
    }
}
