/*
 * Settlement mode code with a description, held by Flight.SettlementMode.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class Settlement
    {
        public string Mode { get; set; }
        public string Description { get; set; }
    }
}
