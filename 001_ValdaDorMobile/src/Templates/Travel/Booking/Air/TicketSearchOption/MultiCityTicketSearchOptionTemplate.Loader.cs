namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
    /// <summary>
    /// The fields of the ticket option loader that the code build in
    /// MultiCityTicketSearchOptionTemplate.Layout.cs sets and
    /// MultiCityTicketSearchOptionTemplate.TicketOption.cs reads: the enclosing views whose
    /// resources it looks keys up in, and the template itself.
    /// </summary>
    public partial class MultiCityTicketOptionGroupTemplate
    {
        private sealed partial class TicketOptionTemplateLoader
        {
            internal object[] parentValues;
            internal MultiCityTicketOptionGroupTemplate root;
        }
    }
}
