/*
 * The smallest traveller identity, an integer id with first and last names, which Traveller
 * extends.
 */
namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class TravellerBase
    {
        public int Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
