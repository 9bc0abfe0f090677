namespace ValdaDor.Mobile.Services.Models.Settings
{
    /// <summary>
    /// Paths of the payment service, which keeps the settlement cards that pay for bookings.
    /// </summary>
    public static class PaymentServiceConstants
    {
        private static readonly string _servicePath = "Payment/api";

        public static string GetDefaultSettlementCard(bool includeExpired, bool includeInactive)
        {
            return $"{_servicePath}/SettlementCard/Default/{includeExpired}/{includeInactive}";
        }

        public static string GetSettlementCardList()
        {
            return _servicePath + "/SettlementCard/List";
        }

        /// <summary>
        /// Adds a card to the user's saved settlement cards. The name is spelled as its caller
        /// calls it.
        /// </summary>
        public static string AddSetlementCard()
        {
            return _servicePath + "/SettlementCard/Add";
        }

        /// <summary>
        /// Adds a card that is kept for the current booking only.
        /// </summary>
        public static string AddTempSettlementCard()
        {
            return _servicePath + "/SettlementCard/Add/Temp";
        }
    }
}
