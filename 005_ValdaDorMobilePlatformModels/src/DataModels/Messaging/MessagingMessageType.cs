/*
 * Defines messaging keys as string constants; each value joins an area prefix and an event name
 * with an underscore, such as AppLink, Notification, AirAvail, Cart and Navi.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Messaging
{
    public static class MessagingMessageType
    {
        public const string ProcessAppLink                           = "AppLink_StartProcess";
        public const string AppLinkNavigationRequestWaiting          = "AppLink_NavigationRequestWaiting";

        public const string NotificationGroupReadUpdate              = "Notification_GroupReadUpdate";
        
        /// <summary>
        /// The AirAvail keys share one prefix and differ by outcome: new flights, no vendors
        /// returned, completed or no flights.
        /// </summary>
        public const string AirAvailNewFlights                       = "AirAvail_NewFlights";
        public const string AirAvailNoVendors                        = "AirAvail_NoVendorsReturned";
        public const string AirAvailCompleted                        = "AirAvail_Completed";
        public const string AirAvailNoFlights                        = "AirAvail_NoFlights";
        
        public const string CartBookingResponse                      = "Cart_BookingResponse";

        public const string RequestItineraryPageNavigation           = "Navi_RequestItineraryNavigation";
        
    }
}
