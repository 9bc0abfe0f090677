/*
 * Selects a travel search template by option kind. Multi-city options are tested first, then air
 * ticket search options are split into one-way and return by TicketType. Items of any other type
 * throw ArgumentException instead of getting a fallback.
 */
using System;
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Travel
{
    public class TravelSearchOptionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MultiCityTemplate { get; set; }

        public DataTemplate ReturnTemplate { get; set; }

        public DataTemplate OneWayTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Order matters only when the multi-city class is an AirTicketSearchOption, and in
            // that case this test must stay first.
            if (item is MultiCityAirTicketSearchOption)
            {
                return MultiCityTemplate;
            }
            else if (item is AirTicketSearchOption ticketOptions)
            {
                // Any TicketType besides OneWay falls to the return template.
                if (ticketOptions.TicketType == TicketType.OneWay)
                {
                    return OneWayTemplate;
                }
                else
                {
                    return ReturnTemplate;
                }
            }
            throw new ArgumentException("Value must be of type ITravelSearchOption", nameof(item));
        }
    }
}
