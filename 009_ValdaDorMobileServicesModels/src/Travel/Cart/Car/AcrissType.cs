namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Car
{
    /// <summary>
    /// One part of a car's ACRISS code (category, transmission, fuel and air conditioning, or body), with its meaning.
    /// </summary>
    public class AcrissType
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
