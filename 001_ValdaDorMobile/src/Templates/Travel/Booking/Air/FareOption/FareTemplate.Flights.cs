using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.FareOption
{
    /// <summary>
    /// The loader of each flight of a fare that the code build in FareTemplate.Layout.cs hands its
    /// flights list: the flight view of FareTemplate.FareOptionView.cs.
    /// </summary>
    public partial class FareTemplate
    {
        private object LoadFlightTemplate() => CreateFareOptionView();
    }
}
