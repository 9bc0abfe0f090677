/*
 * Chooses the one-leg template for ticket options with exactly one leg and the two-leg template
 * otherwise. Any other item type throws.
 */
using System;
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Travel
{
    public class TicketOptionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OneLegTicketOptionTemplate { get; set; }

        public DataTemplate TwoLegTicketOptionTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is TicketOption)
            {
                var option = item as TicketOption;
                // Any count but one, such as zero or three legs, gets the two-leg template, and a
                // null Legs list throws.
                if (option.Legs.Count == 1)
                {
                    return OneLegTicketOptionTemplate;
                }
                else
                {
                    return TwoLegTicketOptionTemplate;
                }
            }
            throw new ArgumentException("Value must be of type TicketOptions", nameof(item));
        }
    }
}
