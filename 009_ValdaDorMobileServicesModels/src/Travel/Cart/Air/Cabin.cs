/*
 * A cabin as a numeric Id and its Description.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Air
{
    public class Cabin
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
