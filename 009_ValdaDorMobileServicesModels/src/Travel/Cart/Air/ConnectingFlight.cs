namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Air
{
    /// <summary>
    /// A leg after the first of a connecting flight; it is described as a flight of its own.
    /// </summary>
    public class ConnectingFlight : Flight
    {
    }
}
