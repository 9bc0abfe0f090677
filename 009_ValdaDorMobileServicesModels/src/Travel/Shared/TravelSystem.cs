/*
 * A travel system identified by a numeric Id and a Name.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Shared
{
    public class TravelSystem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
