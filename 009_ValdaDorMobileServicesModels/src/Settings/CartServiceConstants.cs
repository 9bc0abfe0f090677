/*
 * Supplies relative paths under the cart service prefix, a separate hub path, and the message
 * names used with that booking hub. All values are fixed strings apart from the prefix joins.
 */
namespace ValdaDor.Mobile.Services.Models.Settings
{
    public static class CartServiceConstants
    {
        private static readonly string _servicePath = "Cart/api";
        /// <summary>
        /// The hub base has no "/api" segment, so BookingHub() returns "Cart/Hubs/Travel/Booking"
        /// rather than a path under "Cart/api".
        /// </summary>
        private static readonly string _bookingHubBasePath = "Cart";

        public static string BookingHub()
        {
            return _bookingHubBasePath + "/Hubs/Travel/Booking";
        }

        /// <summary>
        /// This value is "SendBookingRequest", not its own identifier. The nameof constants below
        /// equal their names, for example "SendLeisureBookingRequest".
        /// </summary>
        public const string SendCorporateBookingRequest = "SendBookingRequest";
        public const string SendLeisureBookingRequest = nameof(SendLeisureBookingRequest);
        public const string SendBookingAddRequest = nameof(SendBookingAddRequest);
        public const string SendBookingUpdateRequest = nameof(SendBookingUpdateRequest);
        public const string ReceiveBookingResponse = nameof(ReceiveBookingResponse);

        /// <summary>
        /// The expense cart routes put no ids in the path. CreateExpenseCart() returns
        /// "Cart/api/Cart/Expense/Create".
        /// </summary>
        public static string CreateExpenseCart()
        {
            return _servicePath + "/Cart/Expense/Create";
        }

        public static string AddExpenseCartItem()
        {
            return _servicePath + "/Cart/Expense/Item/Add";
        }

        public static string UpdateExpenseCartItem()
        {
            return _servicePath + "/Cart/Expense/Item/Update";
        }

        #region Booking Support Methods

        public static string GetCommentsWithDropdownValues()
        {
            return _servicePath + "/Comment/List";
        }

        public static string GetPolicyBreachList()
        {
            return _servicePath + "/Comment/Policy/Breach/List";
        }

        public static string GetAppliedCompanyRules()
        {
            return _servicePath + "/Company/Booking/Rules";
        }

        #endregion Booking Support Methods
    }
}
