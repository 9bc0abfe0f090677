/*
 * Chooses a search form template. Multi-city options get their own template, and other air ticket
 * search options get one-way or return by ticket type. Any other item throws ArgumentException.
 */
using System;
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Travel
{
    public class TicketSearchOptionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MultiCityTemplate { get; set; }

        public DataTemplate ReturnTemplate { get; set; }

        public DataTemplate OneWayTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Checked first, because if the multi-city type derives from AirTicketSearchOption,
            // reversing the order would send it to the one-way or return template.
            if (item is MultiCityAirTicketSearchOption)
            {
                return MultiCityTemplate;
            }
            else if (item is AirTicketSearchOption searchOption)
            {
                // Every ticket type other than OneWay gets the return template.
                if (searchOption.TicketType == TicketType.OneWay)
                {
                    return OneWayTemplate;
                }
                else
                {
                    return ReturnTemplate;
                }
            }
            throw new ArgumentException("Value must be of type TicketOptions", nameof(item));
        }
    }
}
