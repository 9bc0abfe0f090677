/*
 * Converts enum values between the app-side model layer and the service layer, with one extension
 * method in each direction for sector types, booking response types, comment types,
 * comment-required types and input field types. Every method is a single switch expression: it
 * maps the receiver to the member of the same name on the other side, or throws
 * ArgumentOutOfRangeException. The methods share no state and need no call order. Within each pair
 * both switches list the same names, so converting a listed member across and back returns that
 * member.
 */
using System;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.Helpers.Enums
{
    /// <summary>
    /// Static extension class that pairs each app-side enum with the enum of the same name in the
    /// imported service namespace. Every conversion matches members by name, never by numeric
    /// value, so the two enums may number their members differently and still convert correctly.
    /// Unqualified type names in this file, such as CommentType or InputFieldType, resolve to the
    /// service-side types through the using directive. App-side types are always written out
    /// starting from Platform.Models, which resolves through the enclosing ValdaDor.Mobile
    /// namespace. The prefix is needed because the simple names clash.
    /// </summary>
    public static class Cart
    {
        /// <summary>
        /// Converts a service-side SectorType, given as the receiver and written with the
        /// Services.Models.Enums prefix, into the app-side SectorType of the same name;
        /// SectorTypeFromData below goes the other way. It is called as
        /// value.SectorTypeToService(), for example
        /// Services.Models.Enums.SectorType.Train.SectorTypeToService() returns
        /// Platform.Models.Enums.SectorType.Train. The receiver is a non-nullable enum, so a
        /// nullable value must be unwrapped first or called with the null-conditional operator,
        /// which then yields a nullable result instead of throwing.
        /// </summary>
        public static Platform.Models.Enums.SectorType SectorTypeToService(this Services.Models.Enums.SectorType type)
        {
            // Every arm is a constant pattern naming one member, so the order of the arms does not
            // change any result, but the discard must stay last. The compiler rejects an arm whose
            // target name is missing from the app-side enum, so a build that succeeds proves every
            // listed name exists on both sides. A value that matches no listed name reaches the
            // discard at run time, for example an integer cast to the enum or a member added to
            // the service enum without an arm here.
            return type switch
            {
                Services.Models.Enums.SectorType.Unknown => Platform.Models.Enums.SectorType.Unknown,
                Services.Models.Enums.SectorType.Air => Platform.Models.Enums.SectorType.Air,
                Services.Models.Enums.SectorType.Car => Platform.Models.Enums.SectorType.Car,
                Services.Models.Enums.SectorType.Hotel => Platform.Models.Enums.SectorType.Hotel,
                Services.Models.Enums.SectorType.Transfer => Platform.Models.Enums.SectorType.Transfer,
                Services.Models.Enums.SectorType.Advance => Platform.Models.Enums.SectorType.Advance,
                Services.Models.Enums.SectorType.Forex => Platform.Models.Enums.SectorType.Forex,
                Services.Models.Enums.SectorType.ExpenseClaims => Platform.Models.Enums.SectorType.ExpenseClaims,
                Services.Models.Enums.SectorType.SchoolOfRail => Platform.Models.Enums.SectorType.SchoolOfRail,
                Services.Models.Enums.SectorType.Fees => Platform.Models.Enums.SectorType.Fees,
                Services.Models.Enums.SectorType.Miscellaneous => Platform.Models.Enums.SectorType.Miscellaneous,
                Services.Models.Enums.SectorType.Allowance => Platform.Models.Enums.SectorType.Allowance,
                Services.Models.Enums.SectorType.Bus => Platform.Models.Enums.SectorType.Bus,
                Services.Models.Enums.SectorType.Train => Platform.Models.Enums.SectorType.Train,
                Services.Models.Enums.SectorType.Charter => Platform.Models.Enums.SectorType.Charter,
                Services.Models.Enums.SectorType.Parking => Platform.Models.Enums.SectorType.Parking,
                Services.Models.Enums.SectorType.Visa => Platform.Models.Enums.SectorType.Visa,
                Services.Models.Enums.SectorType.HotelGroup => Platform.Models.Enums.SectorType.HotelGroup,
                Services.Models.Enums.SectorType.Insurance => Platform.Models.Enums.SectorType.Insurance,
                Services.Models.Enums.SectorType.Seat => Platform.Models.Enums.SectorType.Seat,
                Services.Models.Enums.SectorType.BookOff => Platform.Models.Enums.SectorType.BookOff,
                Services.Models.Enums.SectorType.DailyAdvance => Platform.Models.Enums.SectorType.DailyAdvance,
                Services.Models.Enums.SectorType.MroInvoice => Platform.Models.Enums.SectorType.MroInvoice,
                Services.Models.Enums.SectorType.Fto => Platform.Models.Enums.SectorType.Fto,
                Services.Models.Enums.SectorType.StockOrder => Platform.Models.Enums.SectorType.StockOrder,
                Services.Models.Enums.SectorType.Health => Platform.Models.Enums.SectorType.Health,
                Services.Models.Enums.SectorType.CatalogueOrder => Platform.Models.Enums.SectorType.CatalogueOrder,
                Services.Models.Enums.SectorType.CashAndPCardPurchases => Platform.Models.Enums.SectorType.CashAndPCardPurchases,
                Services.Models.Enums.SectorType.Ancillary => Platform.Models.Enums.SectorType.Ancillary,
                Services.Models.Enums.SectorType.All => Platform.Models.Enums.SectorType.All,
                Services.Models.Enums.SectorType.Other => Platform.Models.Enums.SectorType.Other,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }

        /// <summary>
        /// Converts an app-side SectorType into the service-side SectorType of the same name, the
        /// reverse of SectorTypeToService above. For example, Platform.Models.Enums.SectorType.All
        /// becomes Services.Models.Enums.SectorType.All, and SectorTypeToService then turns it back
        /// into the app-side All. That round trip holds in either order for each member listed in
        /// both switches, because the two switches name the same members. A member that exists only
        /// on the app side has no arm, so converting it throws instead of being substituted with
        /// Unknown or Other.
        /// </summary>
        public static Services.Models.Enums.SectorType SectorTypeFromData(this Platform.Models.Enums.SectorType type)
        {
            // The arms mirror the switch in SectorTypeToService name for name, so a new sector
            // must get an arm in both methods to convert both ways. Because the discard arm makes
            // the switch exhaustive to the compiler, no warning reports a missing arm; the gap
            // shows only at run time. At that point ArgumentOutOfRangeException is thrown,
            // carrying the parameter name type and the rejected value in ActualValue.
            return type switch
            {
                Platform.Models.Enums.SectorType.Unknown => Services.Models.Enums.SectorType.Unknown,
                Platform.Models.Enums.SectorType.Air => Services.Models.Enums.SectorType.Air,
                Platform.Models.Enums.SectorType.Car => Services.Models.Enums.SectorType.Car,
                Platform.Models.Enums.SectorType.Hotel => Services.Models.Enums.SectorType.Hotel,
                Platform.Models.Enums.SectorType.Transfer => Services.Models.Enums.SectorType.Transfer,
                Platform.Models.Enums.SectorType.Advance => Services.Models.Enums.SectorType.Advance,
                Platform.Models.Enums.SectorType.Forex => Services.Models.Enums.SectorType.Forex,
                Platform.Models.Enums.SectorType.ExpenseClaims => Services.Models.Enums.SectorType.ExpenseClaims,
                Platform.Models.Enums.SectorType.SchoolOfRail => Services.Models.Enums.SectorType.SchoolOfRail,
                Platform.Models.Enums.SectorType.Fees => Services.Models.Enums.SectorType.Fees,
                Platform.Models.Enums.SectorType.Miscellaneous => Services.Models.Enums.SectorType.Miscellaneous,
                Platform.Models.Enums.SectorType.Allowance => Services.Models.Enums.SectorType.Allowance,
                Platform.Models.Enums.SectorType.Bus => Services.Models.Enums.SectorType.Bus,
                Platform.Models.Enums.SectorType.Train => Services.Models.Enums.SectorType.Train,
                Platform.Models.Enums.SectorType.Charter => Services.Models.Enums.SectorType.Charter,
                Platform.Models.Enums.SectorType.Parking => Services.Models.Enums.SectorType.Parking,
                Platform.Models.Enums.SectorType.Visa => Services.Models.Enums.SectorType.Visa,
                Platform.Models.Enums.SectorType.HotelGroup => Services.Models.Enums.SectorType.HotelGroup,
                Platform.Models.Enums.SectorType.Insurance => Services.Models.Enums.SectorType.Insurance,
                Platform.Models.Enums.SectorType.Seat => Services.Models.Enums.SectorType.Seat,
                Platform.Models.Enums.SectorType.BookOff => Services.Models.Enums.SectorType.BookOff,
                Platform.Models.Enums.SectorType.DailyAdvance => Services.Models.Enums.SectorType.DailyAdvance,
                Platform.Models.Enums.SectorType.MroInvoice => Services.Models.Enums.SectorType.MroInvoice,
                Platform.Models.Enums.SectorType.Fto => Services.Models.Enums.SectorType.Fto,
                Platform.Models.Enums.SectorType.StockOrder => Services.Models.Enums.SectorType.StockOrder,
                Platform.Models.Enums.SectorType.Health => Services.Models.Enums.SectorType.Health,
                Platform.Models.Enums.SectorType.CatalogueOrder => Services.Models.Enums.SectorType.CatalogueOrder,
                Platform.Models.Enums.SectorType.CashAndPCardPurchases => Services.Models.Enums.SectorType.CashAndPCardPurchases,
                Platform.Models.Enums.SectorType.Ancillary => Services.Models.Enums.SectorType.Ancillary,
                Platform.Models.Enums.SectorType.All => Services.Models.Enums.SectorType.All,
                Platform.Models.Enums.SectorType.Other => Services.Models.Enums.SectorType.Other,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }

        /// <summary>
        /// Converts the app-side booking response type, which lives under
        /// Platform.Models.PlatformModels.Enums.Booking rather than Platform.Models.Enums, into the
        /// service-side type. The return type is written unqualified and so resolves through the
        /// using directive. Unlike SectorType, this pair has no Unknown arm. An uninitialised field
        /// holds the enum's zero value, and it converts only if zero is the value of one of the
        /// nine listed members; otherwise the call throws.
        /// </summary>
        public static BookingResponseType BookingResponseTypeToService(this Platform.Models.PlatformModels.Enums.Booking.BookingResponseType type)
        {
            // Each outcome keeps its identity across the boundary: success, pending, partial
            // success, failure and cancellation members for booking and for ticketing each map to
            // their namesake, and none are merged. For example, TicketingPartialSuccess stays
            // TicketingPartialSuccess instead of becoming TicketingSuccess or
            // BookingPartialSuccess. Code that branches on the converted value therefore sees
            // exactly the outcome it was given, and any unlisted value throws.
            return type switch
            {
                Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingSuccess => BookingResponseType.BookingSuccess,
                Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingPending => BookingResponseType.BookingPending,
                Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingCancelled => BookingResponseType.BookingCancelled,
                Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.TicketingSuccess => BookingResponseType.TicketingSuccess,
                Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.TicketingPartialSuccess => BookingResponseType.TicketingPartialSuccess,
                Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingPartialSuccess => BookingResponseType.BookingPartialSuccess,
                Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingFailure => BookingResponseType.BookingFailure,
                Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.TicketingFailed => BookingResponseType.TicketingFailed,
                Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingCancellationFailed => BookingResponseType.BookingCancellationFailed,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }

        /// <summary>
        /// Converts a service-side BookingResponseType back into the app-side type under
        /// Platform.Models.PlatformModels.Enums.Booking, the reverse of
        /// BookingResponseTypeToService. For example, BookingCancellationFailed returns the
        /// app-side BookingCancellationFailed, and BookingResponseTypeToService turns that back
        /// into the service member it came from. Any value the service enum carries beyond these
        /// nine names throws ArgumentOutOfRangeException instead of being mapped to a nearby
        /// outcome.
        /// </summary>
        public static Platform.Models.PlatformModels.Enums.Booking.BookingResponseType BookingResponseTypeFromService(this BookingResponseType type)
        {
            // The arms list the same nine names in the same order as BookingResponseTypeToService,
            // so adding an outcome means adding one arm to each switch. If only one direction is
            // updated, the build still succeeds. Only conversion in the other direction then
            // fails, by throwing at the discard arm at run time.
            return type switch
            {
                BookingResponseType.BookingSuccess => Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingSuccess,
                BookingResponseType.BookingPending => Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingPending,
                BookingResponseType.BookingCancelled => Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingCancelled,
                BookingResponseType.TicketingSuccess => Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.TicketingSuccess,
                BookingResponseType.TicketingPartialSuccess => Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.TicketingPartialSuccess,
                BookingResponseType.BookingPartialSuccess => Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingPartialSuccess,
                BookingResponseType.BookingFailure => Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingFailure,
                BookingResponseType.TicketingFailed => Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.TicketingFailed,
                BookingResponseType.BookingCancellationFailed => Platform.Models.PlatformModels.Enums.Booking.BookingResponseType.BookingCancellationFailed,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }

        /// <summary>
        /// Converts an app-side comment type from Platform.Models.Enums.Comments into the
        /// unqualified service-side CommentType. This is the largest pair in the class: besides the
        /// named reasons it covers AdditionalComment01 through AdditionalComment50 and
        /// UserSearchApproval through UserSearchApproval5. Because matching is by name, each
        /// numbered member maps to the one with the same suffix. For example, AdditionalComment21
        /// becomes AdditionalComment21 even though its arm sits after ApprovalRejectReason rather
        /// than next to AdditionalComment20.
        /// </summary>
        public static CommentType CommentTypeToService(this Platform.Models.Enums.Comments.CommentType type)
        {
            // With this many arms, a member left out is easy to miss and the compiler will not
            // report it, because the discard arm makes the switch exhaustive. Such a member then
            // throws ArgumentOutOfRangeException when a comment of that type is converted, not at
            // build time. When adding a comment type, add the arm here and the matching arm in
            // CommentTypeFromService, so that both directions keep listing the same set of names.
            return type switch
            {
                Platform.Models.Enums.Comments.CommentType.Unknown => CommentType.Unknown,
                Platform.Models.Enums.Comments.CommentType.Requestor => CommentType.Requestor,
                Platform.Models.Enums.Comments.CommentType.Approver => CommentType.Approver,
                Platform.Models.Enums.Comments.CommentType.Vendor => CommentType.Vendor,
                Platform.Models.Enums.Comments.CommentType.Customer => CommentType.Customer,
                Platform.Models.Enums.Comments.CommentType.ReasonForTravel => CommentType.ReasonForTravel,
                Platform.Models.Enums.Comments.CommentType.MotivateReasonsForTravel => CommentType.MotivateReasonsForTravel,
                Platform.Models.Enums.Comments.CommentType.HotelVendorComments => CommentType.HotelVendorComments,
                Platform.Models.Enums.Comments.CommentType.CarVendorComments => CommentType.CarVendorComments,
                Platform.Models.Enums.Comments.CommentType.TransferVendorComments => CommentType.TransferVendorComments,
                Platform.Models.Enums.Comments.CommentType.ReasonForPolicyBreach => CommentType.ReasonForPolicyBreach,
                Platform.Models.Enums.Comments.CommentType.InternationalTripsVisitedCompanyNames => CommentType.InternationalTripsVisitedCompanyNames,
                Platform.Models.Enums.Comments.CommentType.InternationalTripsVisitedCompanyAddresses => CommentType.InternationalTripsVisitedCompanyAddresses,
                Platform.Models.Enums.Comments.CommentType.ReasonForChange => CommentType.ReasonForChange,
                Platform.Models.Enums.Comments.CommentType.ProjectCode => CommentType.ProjectCode,
                Platform.Models.Enums.Comments.CommentType.Billable => CommentType.Billable,
                Platform.Models.Enums.Comments.CommentType.CurrencyPreference => CommentType.CurrencyPreference,
                Platform.Models.Enums.Comments.CommentType.MissedSavingsReason => CommentType.MissedSavingsReason,
                Platform.Models.Enums.Comments.CommentType.HotelReason => CommentType.HotelReason,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment01 => CommentType.AdditionalComment01,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment02 => CommentType.AdditionalComment02,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment03 => CommentType.AdditionalComment03,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment04 => CommentType.AdditionalComment04,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment05 => CommentType.AdditionalComment05,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment06 => CommentType.AdditionalComment06,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment07 => CommentType.AdditionalComment07,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment08 => CommentType.AdditionalComment08,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment09 => CommentType.AdditionalComment09,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment10 => CommentType.AdditionalComment10,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment11 => CommentType.AdditionalComment11,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment12 => CommentType.AdditionalComment12,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment13 => CommentType.AdditionalComment13,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment14 => CommentType.AdditionalComment14,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment15 => CommentType.AdditionalComment15,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment16 => CommentType.AdditionalComment16,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment17 => CommentType.AdditionalComment17,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment18 => CommentType.AdditionalComment18,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment19 => CommentType.AdditionalComment19,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment20 => CommentType.AdditionalComment20,
                Platform.Models.Enums.Comments.CommentType.ReasonForConsultantHubBooking => CommentType.ReasonForConsultantHubBooking,
                Platform.Models.Enums.Comments.CommentType.CancelBookingReason => CommentType.CancelBookingReason,
                Platform.Models.Enums.Comments.CommentType.ApprovalRejectReason => CommentType.ApprovalRejectReason,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment21 => CommentType.AdditionalComment21,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment22 => CommentType.AdditionalComment22,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment23 => CommentType.AdditionalComment23,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment24 => CommentType.AdditionalComment24,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment25 => CommentType.AdditionalComment25,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment26 => CommentType.AdditionalComment26,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment27 => CommentType.AdditionalComment27,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment28 => CommentType.AdditionalComment28,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment29 => CommentType.AdditionalComment29,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment30 => CommentType.AdditionalComment30,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment31 => CommentType.AdditionalComment31,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment32 => CommentType.AdditionalComment32,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment33 => CommentType.AdditionalComment33,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment34 => CommentType.AdditionalComment34,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment35 => CommentType.AdditionalComment35,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment36 => CommentType.AdditionalComment36,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment37 => CommentType.AdditionalComment37,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment38 => CommentType.AdditionalComment38,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment39 => CommentType.AdditionalComment39,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment40 => CommentType.AdditionalComment40,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment41 => CommentType.AdditionalComment41,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment42 => CommentType.AdditionalComment42,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment43 => CommentType.AdditionalComment43,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment44 => CommentType.AdditionalComment44,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment45 => CommentType.AdditionalComment45,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment46 => CommentType.AdditionalComment46,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment47 => CommentType.AdditionalComment47,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment48 => CommentType.AdditionalComment48,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment49 => CommentType.AdditionalComment49,
                Platform.Models.Enums.Comments.CommentType.AdditionalComment50 => CommentType.AdditionalComment50,
                Platform.Models.Enums.Comments.CommentType.AdvanceBookingDaysReason => CommentType.AdvanceBookingDaysReason,
                Platform.Models.Enums.Comments.CommentType.UserSearchApproval => CommentType.UserSearchApproval,
                Platform.Models.Enums.Comments.CommentType.ConsultantComment => CommentType.ConsultantComment,
                Platform.Models.Enums.Comments.CommentType.TripComment => CommentType.TripComment,
                Platform.Models.Enums.Comments.CommentType.OnlineBookingAssistanceRequest => CommentType.OnlineBookingAssistanceRequest,
                Platform.Models.Enums.Comments.CommentType.CloseVoucherComment => CommentType.CloseVoucherComment,
                Platform.Models.Enums.Comments.CommentType.OnlineTravelQuote => CommentType.OnlineTravelQuote,
                Platform.Models.Enums.Comments.CommentType.ExtendVoucherComment => CommentType.ExtendVoucherComment,
                Platform.Models.Enums.Comments.CommentType.ErrorComment => CommentType.ErrorComment,
                Platform.Models.Enums.Comments.CommentType.SystemNote => CommentType.SystemNote,
                Platform.Models.Enums.Comments.CommentType.EccBookingUsername => CommentType.EccBookingUsername,
                Platform.Models.Enums.Comments.CommentType.EccBookingReason => CommentType.EccBookingReason,
                Platform.Models.Enums.Comments.CommentType.SuperApproveReason => CommentType.SuperApproveReason,
                Platform.Models.Enums.Comments.CommentType.UserSelectApproval => CommentType.UserSelectApproval,
                Platform.Models.Enums.Comments.CommentType.AuditChange => CommentType.AuditChange,
                Platform.Models.Enums.Comments.CommentType.UserSearchApproval2 => CommentType.UserSearchApproval2,
                Platform.Models.Enums.Comments.CommentType.UserSearchApproval3 => CommentType.UserSearchApproval3,
                Platform.Models.Enums.Comments.CommentType.UserSearchApproval4 => CommentType.UserSearchApproval4,
                Platform.Models.Enums.Comments.CommentType.UserSearchApproval5 => CommentType.UserSearchApproval5,
                Platform.Models.Enums.Comments.CommentType.BillBackComments => CommentType.BillBackComments,
                Platform.Models.Enums.Comments.CommentType.ManualBookingReason => CommentType.ManualBookingReason,
                Platform.Models.Enums.Comments.CommentType.ManualBookingAdditionalReason => CommentType.ManualBookingAdditionalReason,
                Platform.Models.Enums.Comments.CommentType.ForexExpenseType => CommentType.ForexExpenseType,
                Platform.Models.Enums.Comments.CommentType.NotesToApprover => CommentType.NotesToApprover,
                Platform.Models.Enums.Comments.CommentType.VendorOrderComments => CommentType.VendorOrderComments,
                Platform.Models.Enums.Comments.CommentType.FreeTextOrderReason => CommentType.FreeTextOrderReason,
                Platform.Models.Enums.Comments.CommentType.AcceptVisaAndCovidRequirements => CommentType.AcceptVisaAndCovidRequirements,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }

        /// <summary>
        /// Converts a service-side CommentType into the app-side type from
        /// Platform.Models.Enums.Comments, the reverse of CommentTypeToService. For example,
        /// CommentType.AcceptVisaAndCovidRequirements returns the app-side
        /// AcceptVisaAndCovidRequirements, and ErrorComment returns ErrorComment. A comment whose
        /// type the service enum defines but this switch does not list throws here rather than
        /// being converted to Unknown. Callers converting a whole collection therefore need to
        /// handle the exception if one unlisted type must not stop the rest.
        /// </summary>
        public static Platform.Models.Enums.Comments.CommentType CommentTypeFromService(this CommentType type)
        {
            // Arm for arm, this switch lists the same names as the one in CommentTypeToService,
            // including the five UserSearchApproval members and all fifty numbered additional
            // comments. That is why converting any listed comment type across and back yields the
            // starting member. Unknown has its own arm, so the service-side Unknown converts like
            // any other member and does not reach the discard.
            return type switch
            {
                CommentType.Unknown => Platform.Models.Enums.Comments.CommentType.Unknown,
                CommentType.Requestor => Platform.Models.Enums.Comments.CommentType.Requestor,
                CommentType.Approver => Platform.Models.Enums.Comments.CommentType.Approver,
                CommentType.Vendor => Platform.Models.Enums.Comments.CommentType.Vendor,
                CommentType.Customer => Platform.Models.Enums.Comments.CommentType.Customer,
                CommentType.ReasonForTravel => Platform.Models.Enums.Comments.CommentType.ReasonForTravel,
                CommentType.MotivateReasonsForTravel => Platform.Models.Enums.Comments.CommentType.MotivateReasonsForTravel,
                CommentType.HotelVendorComments => Platform.Models.Enums.Comments.CommentType.HotelVendorComments,
                CommentType.CarVendorComments => Platform.Models.Enums.Comments.CommentType.CarVendorComments,
                CommentType.TransferVendorComments => Platform.Models.Enums.Comments.CommentType.TransferVendorComments,
                CommentType.ReasonForPolicyBreach => Platform.Models.Enums.Comments.CommentType.ReasonForPolicyBreach,
                CommentType.InternationalTripsVisitedCompanyNames => Platform.Models.Enums.Comments.CommentType.InternationalTripsVisitedCompanyNames,
                CommentType.InternationalTripsVisitedCompanyAddresses => Platform.Models.Enums.Comments.CommentType.InternationalTripsVisitedCompanyAddresses,
                CommentType.ReasonForChange => Platform.Models.Enums.Comments.CommentType.ReasonForChange,
                CommentType.ProjectCode => Platform.Models.Enums.Comments.CommentType.ProjectCode,
                CommentType.Billable => Platform.Models.Enums.Comments.CommentType.Billable,
                CommentType.CurrencyPreference => Platform.Models.Enums.Comments.CommentType.CurrencyPreference,
                CommentType.MissedSavingsReason => Platform.Models.Enums.Comments.CommentType.MissedSavingsReason,
                CommentType.HotelReason => Platform.Models.Enums.Comments.CommentType.HotelReason,
                CommentType.AdditionalComment01 => Platform.Models.Enums.Comments.CommentType.AdditionalComment01,
                CommentType.AdditionalComment02 => Platform.Models.Enums.Comments.CommentType.AdditionalComment02,
                CommentType.AdditionalComment03 => Platform.Models.Enums.Comments.CommentType.AdditionalComment03,
                CommentType.AdditionalComment04 => Platform.Models.Enums.Comments.CommentType.AdditionalComment04,
                CommentType.AdditionalComment05 => Platform.Models.Enums.Comments.CommentType.AdditionalComment05,
                CommentType.AdditionalComment06 => Platform.Models.Enums.Comments.CommentType.AdditionalComment06,
                CommentType.AdditionalComment07 => Platform.Models.Enums.Comments.CommentType.AdditionalComment07,
                CommentType.AdditionalComment08 => Platform.Models.Enums.Comments.CommentType.AdditionalComment08,
                CommentType.AdditionalComment09 => Platform.Models.Enums.Comments.CommentType.AdditionalComment09,
                CommentType.AdditionalComment10 => Platform.Models.Enums.Comments.CommentType.AdditionalComment10,
                CommentType.AdditionalComment11 => Platform.Models.Enums.Comments.CommentType.AdditionalComment11,
                CommentType.AdditionalComment12 => Platform.Models.Enums.Comments.CommentType.AdditionalComment12,
                CommentType.AdditionalComment13 => Platform.Models.Enums.Comments.CommentType.AdditionalComment13,
                CommentType.AdditionalComment14 => Platform.Models.Enums.Comments.CommentType.AdditionalComment14,
                CommentType.AdditionalComment15 => Platform.Models.Enums.Comments.CommentType.AdditionalComment15,
                CommentType.AdditionalComment16 => Platform.Models.Enums.Comments.CommentType.AdditionalComment16,
                CommentType.AdditionalComment17 => Platform.Models.Enums.Comments.CommentType.AdditionalComment17,
                CommentType.AdditionalComment18 => Platform.Models.Enums.Comments.CommentType.AdditionalComment18,
                CommentType.AdditionalComment19 => Platform.Models.Enums.Comments.CommentType.AdditionalComment19,
                CommentType.AdditionalComment20 => Platform.Models.Enums.Comments.CommentType.AdditionalComment20,
                CommentType.ReasonForConsultantHubBooking => Platform.Models.Enums.Comments.CommentType.ReasonForConsultantHubBooking,
                CommentType.CancelBookingReason => Platform.Models.Enums.Comments.CommentType.CancelBookingReason,
                CommentType.ApprovalRejectReason => Platform.Models.Enums.Comments.CommentType.ApprovalRejectReason,
                CommentType.AdditionalComment21 => Platform.Models.Enums.Comments.CommentType.AdditionalComment21,
                CommentType.AdditionalComment22 => Platform.Models.Enums.Comments.CommentType.AdditionalComment22,
                CommentType.AdditionalComment23 => Platform.Models.Enums.Comments.CommentType.AdditionalComment23,
                CommentType.AdditionalComment24 => Platform.Models.Enums.Comments.CommentType.AdditionalComment24,
                CommentType.AdditionalComment25 => Platform.Models.Enums.Comments.CommentType.AdditionalComment25,
                CommentType.AdditionalComment26 => Platform.Models.Enums.Comments.CommentType.AdditionalComment26,
                CommentType.AdditionalComment27 => Platform.Models.Enums.Comments.CommentType.AdditionalComment27,
                CommentType.AdditionalComment28 => Platform.Models.Enums.Comments.CommentType.AdditionalComment28,
                CommentType.AdditionalComment29 => Platform.Models.Enums.Comments.CommentType.AdditionalComment29,
                CommentType.AdditionalComment30 => Platform.Models.Enums.Comments.CommentType.AdditionalComment30,
                CommentType.AdditionalComment31 => Platform.Models.Enums.Comments.CommentType.AdditionalComment31,
                CommentType.AdditionalComment32 => Platform.Models.Enums.Comments.CommentType.AdditionalComment32,
                CommentType.AdditionalComment33 => Platform.Models.Enums.Comments.CommentType.AdditionalComment33,
                CommentType.AdditionalComment34 => Platform.Models.Enums.Comments.CommentType.AdditionalComment34,
                CommentType.AdditionalComment35 => Platform.Models.Enums.Comments.CommentType.AdditionalComment35,
                CommentType.AdditionalComment36 => Platform.Models.Enums.Comments.CommentType.AdditionalComment36,
                CommentType.AdditionalComment37 => Platform.Models.Enums.Comments.CommentType.AdditionalComment37,
                CommentType.AdditionalComment38 => Platform.Models.Enums.Comments.CommentType.AdditionalComment38,
                CommentType.AdditionalComment39 => Platform.Models.Enums.Comments.CommentType.AdditionalComment39,
                CommentType.AdditionalComment40 => Platform.Models.Enums.Comments.CommentType.AdditionalComment40,
                CommentType.AdditionalComment41 => Platform.Models.Enums.Comments.CommentType.AdditionalComment41,
                CommentType.AdditionalComment42 => Platform.Models.Enums.Comments.CommentType.AdditionalComment42,
                CommentType.AdditionalComment43 => Platform.Models.Enums.Comments.CommentType.AdditionalComment43,
                CommentType.AdditionalComment44 => Platform.Models.Enums.Comments.CommentType.AdditionalComment44,
                CommentType.AdditionalComment45 => Platform.Models.Enums.Comments.CommentType.AdditionalComment45,
                CommentType.AdditionalComment46 => Platform.Models.Enums.Comments.CommentType.AdditionalComment46,
                CommentType.AdditionalComment47 => Platform.Models.Enums.Comments.CommentType.AdditionalComment47,
                CommentType.AdditionalComment48 => Platform.Models.Enums.Comments.CommentType.AdditionalComment48,
                CommentType.AdditionalComment49 => Platform.Models.Enums.Comments.CommentType.AdditionalComment49,
                CommentType.AdditionalComment50 => Platform.Models.Enums.Comments.CommentType.AdditionalComment50,
                CommentType.AdvanceBookingDaysReason => Platform.Models.Enums.Comments.CommentType.AdvanceBookingDaysReason,
                CommentType.UserSearchApproval => Platform.Models.Enums.Comments.CommentType.UserSearchApproval,
                CommentType.ConsultantComment => Platform.Models.Enums.Comments.CommentType.ConsultantComment,
                CommentType.TripComment => Platform.Models.Enums.Comments.CommentType.TripComment,
                CommentType.OnlineBookingAssistanceRequest => Platform.Models.Enums.Comments.CommentType.OnlineBookingAssistanceRequest,
                CommentType.CloseVoucherComment => Platform.Models.Enums.Comments.CommentType.CloseVoucherComment,
                CommentType.OnlineTravelQuote => Platform.Models.Enums.Comments.CommentType.OnlineTravelQuote,
                CommentType.ExtendVoucherComment => Platform.Models.Enums.Comments.CommentType.ExtendVoucherComment,
                CommentType.ErrorComment => Platform.Models.Enums.Comments.CommentType.ErrorComment,
                CommentType.SystemNote => Platform.Models.Enums.Comments.CommentType.SystemNote,
                CommentType.EccBookingUsername => Platform.Models.Enums.Comments.CommentType.EccBookingUsername,
                CommentType.EccBookingReason => Platform.Models.Enums.Comments.CommentType.EccBookingReason,
                CommentType.SuperApproveReason => Platform.Models.Enums.Comments.CommentType.SuperApproveReason,
                CommentType.UserSelectApproval => Platform.Models.Enums.Comments.CommentType.UserSelectApproval,
                CommentType.AuditChange => Platform.Models.Enums.Comments.CommentType.AuditChange,
                CommentType.UserSearchApproval2 => Platform.Models.Enums.Comments.CommentType.UserSearchApproval2,
                CommentType.UserSearchApproval3 => Platform.Models.Enums.Comments.CommentType.UserSearchApproval3,
                CommentType.UserSearchApproval4 => Platform.Models.Enums.Comments.CommentType.UserSearchApproval4,
                CommentType.UserSearchApproval5 => Platform.Models.Enums.Comments.CommentType.UserSearchApproval5,
                CommentType.BillBackComments => Platform.Models.Enums.Comments.CommentType.BillBackComments,
                CommentType.ManualBookingReason => Platform.Models.Enums.Comments.CommentType.ManualBookingReason,
                CommentType.ManualBookingAdditionalReason => Platform.Models.Enums.Comments.CommentType.ManualBookingAdditionalReason,
                CommentType.ForexExpenseType => Platform.Models.Enums.Comments.CommentType.ForexExpenseType,
                CommentType.NotesToApprover => Platform.Models.Enums.Comments.CommentType.NotesToApprover,
                CommentType.VendorOrderComments => Platform.Models.Enums.Comments.CommentType.VendorOrderComments,
                CommentType.FreeTextOrderReason => Platform.Models.Enums.Comments.CommentType.FreeTextOrderReason,
                CommentType.AcceptVisaAndCovidRequirements => Platform.Models.Enums.Comments.CommentType.AcceptVisaAndCovidRequirements,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }

        /// <summary>
        /// Converts the app-side CommentRequiredType from Platform.Models.Enums.Comments into the
        /// service-side type, covering Booking, Approval, TripManager and TravelRequestForm. There
        /// is no Unknown or None arm. A default-initialised value converts only if zero is the
        /// value of one of these four members; otherwise it throws. Any value outside the four,
        /// such as an integer cast to the enum, throws ArgumentOutOfRangeException with the
        /// parameter name type.
        /// </summary>
        public static CommentRequiredType CommentRequiredTypeToService(this Platform.Models.Enums.Comments.CommentRequiredType type)
        {
            // Four constant-pattern arms map each member to its namesake, for example TripManager
            // to TripManager, so their order does not matter. The discard must remain the last
            // arm, because an arm placed after it would be reported as already handled and fail to
            // compile.
            return type switch
            {
                Platform.Models.Enums.Comments.CommentRequiredType.Booking => CommentRequiredType.Booking,
                Platform.Models.Enums.Comments.CommentRequiredType.Approval => CommentRequiredType.Approval,
                Platform.Models.Enums.Comments.CommentRequiredType.TripManager => CommentRequiredType.TripManager,
                Platform.Models.Enums.Comments.CommentRequiredType.TravelRequestForm => CommentRequiredType.TravelRequestForm,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }

        /// <summary>
        /// Converts a service-side CommentRequiredType back into the app-side type from
        /// Platform.Models.Enums.Comments, the reverse of CommentRequiredTypeToService. For
        /// example, TravelRequestForm returns the app-side TravelRequestForm. Both switches list
        /// the same four names, so a round trip in either order returns the input. A fifth member
        /// added to the service enum throws here until an arm is added to both methods.
        /// </summary>
        public static Platform.Models.Enums.Comments.CommentRequiredType CommentRequiredTypeFromService(this CommentRequiredType type)
        {
            // The arms match by member name alone, so the two CommentRequiredType enums may differ
            // in numbering without changing any result. A service value outside the four named
            // members throws rather than being mapped. The exception's ActualValue holds the
            // rejected value, which helps tell which unknown member arrived.
            return type switch
            {
                CommentRequiredType.Booking => Platform.Models.Enums.Comments.CommentRequiredType.Booking,
                CommentRequiredType.Approval => Platform.Models.Enums.Comments.CommentRequiredType.Approval,
                CommentRequiredType.TripManager => Platform.Models.Enums.Comments.CommentRequiredType.TripManager,
                CommentRequiredType.TravelRequestForm => Platform.Models.Enums.Comments.CommentRequiredType.TravelRequestForm,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }

        /// <summary>
        /// Converts the app-side InputFieldType from Platform.Models.Enums into the service-side
        /// type, covering Date, Text, Numeric, Dropdown, Checkbox, Approver and Attachment. It is
        /// called as value.InputFileTypeToService() and pairs with InputFileTypeFromService below.
        /// As with CommentRequiredType, there is no Unknown arm. A zero or out-of-range value
        /// converts only if it equals one of the seven listed members, and otherwise throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static InputFieldType InputFileTypeToService(this Platform.Models.Enums.InputFieldType type)
        {
            // Each of the seven arms maps a field kind to its namesake, for example Dropdown to
            // Dropdown and Attachment to Attachment, so a field keeps the same kind on both sides.
            // A new field kind needs an arm here and in InputFileTypeFromService. Without it,
            // conversion throws at run time, because the discard keeps the compiler from flagging
            // the missing case.
            return type switch
            {
                Platform.Models.Enums.InputFieldType.Date => InputFieldType.Date,
                Platform.Models.Enums.InputFieldType.Text => InputFieldType.Text,
                Platform.Models.Enums.InputFieldType.Numeric => InputFieldType.Numeric,
                Platform.Models.Enums.InputFieldType.Dropdown => InputFieldType.Dropdown,
                Platform.Models.Enums.InputFieldType.Checkbox => InputFieldType.Checkbox,
                Platform.Models.Enums.InputFieldType.Approver => InputFieldType.Approver,
                Platform.Models.Enums.InputFieldType.Attachment => InputFieldType.Attachment,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }

        /// <summary>
        /// Converts a service-side InputFieldType into the app-side type from
        /// Platform.Models.Enums, the reverse of InputFileTypeToService. For example,
        /// InputFieldType.Checkbox returns the app-side Checkbox, and InputFileTypeToService turns
        /// that back into the service Checkbox. The receiver is the non-nullable service enum, so a
        /// nullable source value must be unwrapped first or called with the null-conditional
        /// operator.
        /// </summary>
        public static Platform.Models.Enums.InputFieldType InputFileTypeFromService(this InputFieldType type)
        {
            // This switch lists the same seven names as InputFileTypeToService, which keeps a
            // round trip in either order returning its input. A service value matching none of
            // them, such as a field kind added only to the service enum, falls to the discard. The
            // method then throws ArgumentOutOfRangeException naming type and carrying the value,
            // instead of substituting Text or another default.
            return type switch
            {
                InputFieldType.Date => Platform.Models.Enums.InputFieldType.Date,
                InputFieldType.Text => Platform.Models.Enums.InputFieldType.Text,
                InputFieldType.Numeric => Platform.Models.Enums.InputFieldType.Numeric,
                InputFieldType.Dropdown => Platform.Models.Enums.InputFieldType.Dropdown,
                InputFieldType.Checkbox => Platform.Models.Enums.InputFieldType.Checkbox,
                InputFieldType.Approver => Platform.Models.Enums.InputFieldType.Approver,
                InputFieldType.Attachment => Platform.Models.Enums.InputFieldType.Attachment,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }
    }
}
