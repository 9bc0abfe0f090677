namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketOption
{
    /// <summary>
    /// The views whose resources the leg loader of TicketOptionTemplate.LegTemplate.cs looks its keys
    /// up in: the legs list and the card.
    /// </summary>
    public partial class TicketOptionTemplate
    {
        private sealed partial class LegTemplate
        {
            internal object[] parentValues;
        }
    }
}
