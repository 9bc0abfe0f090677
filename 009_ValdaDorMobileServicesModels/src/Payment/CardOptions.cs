using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Services.Models.Payment
{
    /// <summary>
    /// Filter for the settlement cards that may pay for the given travellers.
    /// </summary>
    public class CardOptions
    {
        public List<TravellerBase> Travellers { get; set; }
        public bool IncludeExpired { get; set; }
        public bool IncludeInactive { get; set; }
    }
}
