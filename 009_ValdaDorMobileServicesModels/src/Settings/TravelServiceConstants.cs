/*
 * Builds relative paths for the travel service from the "Travel/api" prefix. It also builds a hub
 * path under "Travel" and an absolute logo address on the settable LogoServer. LogoServer is the
 * only mutable state and is static, so one value is shared process-wide. It must be set before
 * AirTaleLogoUrl is called, or the logo address comes out relative. Search text and vendor codes
 * are escaped, with null treated as empty; int, short, Guid and bool values go straight into path
 * segments.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Settings
{
    /// <summary>
    /// Paths of the travel service: travellers, cabins, airports, sessions, policies and trips.
    /// </summary>
    public static class TravelServiceConstants
    {
        private static readonly string _servicePath = "Travel/api";
        /// <summary>
        /// Unlike every other path here, the hub path has no "/api" segment.
        /// </summary>
        private static readonly string _hubBasePath = "Travel";

        public static string AirAvailabilityHub()
        {
            return _hubBasePath + "/Hubs/Air/Availability";
        }

        /// <summary>
        /// The web server the logos come from, ending in a slash; the app sets it where it sets up
        /// its travel services.
        /// </summary>
        public static string LogoServer { get; set; } = string.Empty;

        /// <summary>
        /// Address of the logo of the airline with the given code on LogoServer; a null code gives
        /// the address with an empty code.
        /// </summary>
        public static string AirTaleLogoUrl(string vendorCode)
        {
            // LogoServer is joined directly to the api path with no separator added, which is why
            // it must end in a slash. With an empty LogoServer and code "XY" the result is the
            // relative "Travel/api/Vendor/Air/Logo/XY".
            return $"{LogoServer}{_servicePath}/Vendor/Air/Logo/{Uri.EscapeDataString(vendorCode ?? string.Empty)}";
        }

        #region Search

        public static string SearchTravellers(string searchValue)
        {
            return $"{_servicePath}/Search/Traveller?searchValue={Uri.EscapeDataString(searchValue ?? string.Empty)}";
        }

        public static string SearchCabins(string searchValue)
        {
            return $"{_servicePath}/Search/Cabin?searchValue={Uri.EscapeDataString(searchValue ?? string.Empty)}";
        }

        public static string AllAirports()
        {
            return _servicePath + "/Search/Airport/List";
        }

        public static string DefaultAirports()
        {
            return _servicePath + "/Search/Airport/Default";
        }

        public static string SearchAirports(string searchValue)
        {
            return $"{_servicePath}/Search/Airport?searchValue={Uri.EscapeDataString(searchValue ?? string.Empty)}";
        }

        #endregion Search

        #region Session

        public static string NewTravelSession()
        {
            return _servicePath + "/Session/New";
        }

        public static string ApplyPolicy(int businessUnitId)
        {
            return $"{_servicePath}/Policy/Apply/{businessUnitId}";
        }

        #endregion Session

        #region Trips

        public static string GetTripList(bool includeFutureTrips, bool includePastTrips, int daysToGoBack)
        {
            // Bools print as True or False, so GetTripList(true, false, 30) gives
            // "Travel/api/Trip/List/True/False/30".
            return $"{_servicePath}/Trip/List/{includeFutureTrips}/{includePastTrips}/{daysToGoBack}";
        }

        public static string GetFutureTripDetails()
        {
            return _servicePath + "/Trip/Future/Detail";
        }

        public static string GetTripDetails(bool includeFilePayload, Guid cartGuid)
        {
            // The path order differs from the parameter order: the cart Guid comes first, in its
            // default hyphenated form, and then the flag.
            return $"{_servicePath}/Trip/Detail/{cartGuid}/{includeFilePayload}";
        }

        public static string GetTripAttachments(int cartId, int itemNumber, bool includeFilePayload)
        {
            return $"{_servicePath}/Trip/Attachment/List/{cartId}/{itemNumber}/{includeFilePayload}";
        }

        public static string AddTripAttachment(Guid cartGuid, int cartId, int itemNumber, short attachmentTypeId)
        {
            return $"{_servicePath}/Trip/Attachment/Add/{cartGuid}/{cartId}/{itemNumber}/{attachmentTypeId}";
        }

        public static string DeleteTripAttachment(Guid cartGuid, int cartId, int itemNumber, int attachmentId)
        {
            return $"{_servicePath}/Trip/Attachment/Delete/{cartGuid}/{cartId}/{itemNumber}/{attachmentId}";
        }

        public static string GetTransferUpdates(Guid cartGuid, int itemNumber)
        {
            return $"{_servicePath}/Trip/Transfer/Update/List/{cartGuid}/{itemNumber}";
        }

        #endregion Trips
    }
}
