/*
 * Extends a travel search option with air-only state: the chosen ticket, missed-savings options,
 * and validatable baggage and penalty acceptances.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using ValdaDor.Mobile.Platform.Models.Validation;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces
{
    public interface IAirSearchOption : ITravelSearchOption
    {
        TicketOption SelectedTicket { get; set; }
        
        /// <summary>
        /// Qualified because MissedSavings also names a namespace.
        /// </summary>
        MissedSavings.MissedSavings MissedSavingsOptions { get; set; }
        
        ValidatableObject<bool> BaggageAccepted { get; set; }
        bool HasBaggage { get; set; }
        ValidatableObject<bool> PenaltyAndChangeAccepted { get; set; }
    }
}
