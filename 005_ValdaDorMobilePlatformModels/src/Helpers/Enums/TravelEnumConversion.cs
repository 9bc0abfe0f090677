using System;
using AppEnums = ValdaDor.Mobile.Platform.Models.Enums;
using AppFlight = ValdaDor.Mobile.Platform.Models.Enums.Flight;
using AppStatus = ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using Service = ValdaDor.Mobile.Services.Models.Enums;
using ServiceStatus = ValdaDor.Mobile.Services.Models.Enums.StatusTypes;

namespace ValdaDor.Mobile.Platform.Models.Helpers.Enums
{
    /// <summary>
    /// Pairs each app-side travel enum with the service enum of the same name, like Cart does for
    /// the cart enums. XToService goes from the app enum to the service enum, XToData and
    /// XFromService from the service enum to the app enum. Members are matched by name; the
    /// connection types, whose names differ, are matched by meaning. A value without a match throws.
    /// </summary>
    public static class TravelEnumConversion
    {
        public static Service.Locality LocalityToService(this AppEnums.Locality type) => byName<Service.Locality>(type);
        public static AppEnums.Locality LocalityToData(this Service.Locality type) => byName<AppEnums.Locality>(type);

        public static Service.LocationType LocationTypeToService(this AppEnums.LocationType type) => byName<Service.LocationType>(type);
        public static AppEnums.LocationType LocationTypeToData(this Service.LocationType type) => byName<AppEnums.LocationType>(type);

        public static Service.TicketType TicketTypeToService(this AppFlight.TicketType type) => byName<Service.TicketType>(type);
        public static AppFlight.TicketType TicketTypeToData(this Service.TicketType type) => byName<AppFlight.TicketType>(type);

        /// <summary>
        /// FlightType, MealIncludedType and FareType are converted only from the service side to
        /// the app side here.
        /// </summary>
        public static AppFlight.FlightType FlightTypeToData(this Service.FlightType type) => byName<AppFlight.FlightType>(type);

        public static Service.TravellerAgeType TravellerAgeTypeToService(this AppFlight.TravellerAgeType type) => byName<Service.TravellerAgeType>(type);
        public static AppFlight.TravellerAgeType TravellerAgeTypeToData(this Service.TravellerAgeType type) => byName<AppFlight.TravellerAgeType>(type);

        public static AppFlight.MealIncludedType MealIncludedTypeToData(this Service.MealIncludedType type) => byName<AppFlight.MealIncludedType>(type);

        public static AppFlight.FareType FareTypeToData(this Service.FareType type) => byName<AppFlight.FareType>(type);

        /// <summary>
        /// The status enums come from the separate StatusTypes namespaces on each side.
        /// </summary>
        public static AppStatus.CartStatusType CartStatusFromService(this ServiceStatus.CartStatusType type) => byName<AppStatus.CartStatusType>(type);
        public static AppStatus.CartItemStatusType CartItemStatusFromService(this ServiceStatus.CartItemStatusType type) => byName<AppStatus.CartItemStatusType>(type);

        public static AppEnums.TransferUpdateType TransferUpdateTypeFromService(this Service.TransferUpdateType type) => byName<AppEnums.TransferUpdateType>(type);
        public static AppEnums.TravelAttachmentCategoryType TravelAttachmentCategoryFromService(this Service.TravelAttachmentCategoryType type) => byName<AppEnums.TravelAttachmentCategoryType>(type);
        public static AppEnums.CompanyType TravelCompanyTypeFromService(this Service.CompanyType type) => byName<AppEnums.CompanyType>(type);

        /// <summary>
        /// These member names differ between the two sides (SingleStopOnly against SingleStop,
        /// MultipleStops against MultiStop), so byName would throw; each pair is listed by hand.
        /// </summary>
        public static Service.FlightConnectionType FlightConnectionTypeToService(this AppFlight.FlightConnectionType type)
        {
            return type switch
            {
                AppFlight.FlightConnectionType.Direct => Service.FlightConnectionType.Direct,
                AppFlight.FlightConnectionType.SingleStopOnly => Service.FlightConnectionType.SingleStop,
                AppFlight.FlightConnectionType.MultipleStops => Service.FlightConnectionType.MultiStop,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// This must stay the exact inverse of FlightConnectionTypeToService; a member added to
        /// either enum needs a line in both switches.
        /// </summary>
        public static AppFlight.FlightConnectionType FlightConnectionTypeToData(this Service.FlightConnectionType type)
        {
            return type switch
            {
                Service.FlightConnectionType.Direct => AppFlight.FlightConnectionType.Direct,
                Service.FlightConnectionType.SingleStop => AppFlight.FlightConnectionType.SingleStopOnly,
                Service.FlightConnectionType.MultiStop => AppFlight.FlightConnectionType.MultipleStops,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Matching is by name, so the numbers and order may differ between the two enums. Renaming
        /// a member on one side breaks the pair at run time, not at compile time.
        /// </summary>
        private static TTarget byName<TTarget>(Enum value) where TTarget : struct
        {
            // ignoreCase is false, so names must match in case too. A value with no name turns
            // into its number, for example "7". TryParse accepts that as 7, and IsDefined then
            // rejects it, as it does a combined flags value such as "A, B".
            if (Enum.TryParse(value.ToString(), false, out TTarget target) && Enum.IsDefined(typeof(TTarget), target))
                return target;
            // Thrown for any value without a same-named, defined member in the target enum.
            throw new ArgumentOutOfRangeException(nameof(value), value, null);
        }
    }
}
