/*
 * Converts travel data from the service layer into the app's platform data models and wraps each
 * mapped list in a Result. The data covered is trip overviews, full travel carts, upcoming
 * itinerary items, trip documents and transfer updates. Public methods come in pairs: a ToSuccess
 * method maps a response, and a ToFailure method builds a result with no data that carries the
 * failure type, exception and user message. Cart mapping walks each cart and sends its items
 * through getCartItems, which picks an air, hotel, car or transfer mapper by sector type; each of
 * these finishes with mapTravelCartItem for the shared fields. Missing source values become
 * defaults (-1 ids, freshly generated GUIDs, zero amounts, empty text or "-"), so most nested
 * objects exist even when the source part is absent. The only I/O is downloading car vendor logos
 * through the attachment service client and trip documents through the attachment repository, and
 * each download is awaited one at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment.Checkout;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Hotel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Transfer;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.Comments;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Platform.Models.Enums.Sync;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.Attachment;

namespace ValdaDor.Mobile.Repository.Mappers
{
    /// <summary>
    /// Static mapper holding no state; every public ToSuccess method returns a result built with
    /// (true, true, data, message), and every ToFailure method returns one built with (false,
    /// false, no data, message, failure type, exception). The private helpers further down each
    /// take one service-model list or object and return a fresh platform-model collection, so
    /// callers never share instances with the service response.
    /// </summary>
    public class TripItineraryMapper : BaseMapper
    {
        #region TRIP

        /// <summary>
        /// Maps trip overview rows one to one and keeps their order: a response of three overviews
        /// gives a data list of three, with the first input at index 0. No field is looked up
        /// elsewhere and nothing is awaited, so this stays synchronous.
        /// </summary>
        public static Result<List<TravelCartOverview>> TripListResponseModelToSuccess(
            List<Services.Models.Travel.Itinerary.TravelCartOverview> response)
        {
            // A null response is reported as an unsuccessful result with no data and the text
            // "Response was empty", and no failure type or exception is given. An empty list is
            // not null, so it passes this check and comes back as a successful result holding an
            // empty list.
            if (response == null)
                return new Result<List<TravelCartOverview>>(false, false, null, "Response was empty");


            var mappedData = new List<Platform.Models.DataModels.Travel.Itinerary.TravelCartOverview>();


            // The status Type is derived from the numeric StatusId through ToEnum, while
            // Description and Colour come from the separate CartStatus object. A row whose
            // CartStatus is null therefore still gets its Type from StatusId, with empty text for
            // description and colour. Counts and dates are copied unchanged.
            foreach (var trip in response)
                mappedData.Add(new Platform.Models.DataModels.Travel.Itinerary.TravelCartOverview
                {
                    CartId = trip.CartId,
                    CartGuid = trip.CartGuid,
                    CartReference = trip.CartReference,
                    CartName = trip.CartName,
                    StatusId = trip.StatusId,
                    CartStatus = new Status<CartStatusType>
                    {
                        Type = trip.StatusId.ToEnum<CartStatusType>(),
                        Description = trip.CartStatus?.Description ?? "",
                        Colour = trip.CartStatus?.Colour ?? ""
                    },
                    FirstTravelDate = trip.FirstTravelDate,
                    LastTravelDate = trip.LastTravelDate,
                    LoginSourceId = trip.LoginSourceId,
                    LoginSource = trip.LoginSource,
                    TravellersCount = trip.TravellersCount,
                    FlightCount = trip.FlightCount,
                    CarCount = trip.CarCount,
                    HotelCount = trip.HotelCount,
                    TransferCount = trip.TransferCount
                });


            // Success message is fixed English text, unlike the trip document and transfer update
            // results further down, which use the localized success text.
            return new Result<List<Platform.Models.DataModels.Travel.Itinerary.TravelCartOverview>>(true,
                true,
                mappedData, "Trip Itinerary mapped successfully");
        }

        /// <summary>
        /// Builds the failure result for the overview list: the caller's failure type, optional
        /// exception and user message pass straight through, and the data is null. The message
        /// defaults to empty text when the caller gives none.
        /// </summary>
        public static Result<List<ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary.TravelCartOverview>> TripListResponseModelToFailure(
            FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<TravelCartOverview>>(false, false, null, userMessage,
                failureType, exception);
        }

        /// <summary>
        /// Maps full travel carts, including every item, payment, permission and booking setting.
        /// It is async only because car items may download vendor logos through
        /// attachmentServiceClient. Carts are handled one after another and each cart's items are
        /// awaited before the next cart starts, so total time grows with the number of car items
        /// that have logo GUIDs.
        /// </summary>
        public static async Task<Result<List<ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType.TravelCart>>>
            TripListDetailsResponseModelToSuccess(
                List<Services.Models.Cart.CartType.TravelCart> response,
                IAttachmentServiceClient attachmentServiceClient)
        {
            // Same null handling as the overview mapper: a null list gives an unsuccessful result
            // with no data, while an empty list maps to a successful empty list.
            if (response == null)
                return new Result<List<TravelCart>>(false, false, null, "Response was empty");


            var mappedData = new List<TravelCart>();


            // Each cart is fully built and added before the next is read. An exception thrown by
            // any helper stops the whole method, and no partial list is returned.
            foreach (var cart in response)
            {
                var newCart = new TravelCart();

                newCart.Id = cart.Id;
                newCart.Guid = cart.Guid;
                newCart.Name = cart.Name;
                newCart.Reference = cart.Reference;

                // Locality is converted by the LocalityToData extension, and the same conversion
                // is used for item localities in mapTravelCartItem.
                newCart.Locality = cart.Locality.LocalityToData();
                newCart.Currency = cart.Currency;
                // A missing user still produces a UserExtraDetail object. Id becomes -1, Guid
                // becomes a newly generated value, and each text field becomes "-" when null or
                // empty. For example, a user with Name "" and JobTitle null maps to Name "-" and
                // JobTitle "-". Because the GUID is generated on every call, mapping the same cart
                // twice gives two different user GUIDs when the source has none.
                newCart.User = new UserExtraDetail
                {
                    Id = cart.User?.Id ?? -1,
                    Guid = cart.User?.Guid ?? Guid.NewGuid(),
                    Name = string.IsNullOrEmpty(cart.User?.Name) ? "-" : cart.User?.Name,
                    JobTitle = string.IsNullOrEmpty(cart.User?.JobTitle) ? "-" : cart.User?.JobTitle,
                    EmailAddress = string.IsNullOrEmpty(cart.User?.EmailAddress) ? "-" : cart.User?.EmailAddress,
                    EmployeeNumber = string.IsNullOrEmpty(cart.User?.EmployeeNumber)
                        ? "-"
                        : cart.User?.EmployeeNumber,
                    MobileNumber = string.IsNullOrEmpty(cart.User?.MobileNumber)
                        ? "-"
                        : cart.User?.MobileNumber
                };
                // Business unit text falls back to "" rather than the "-" used for user fields, so
                // screens showing both will see different placeholders for missing data.
                newCart.BusinessUnit = new BusinessUnit()
                {
                    Name = cart.BusinessUnit?.Name ?? "",
                    Guid = cart.BusinessUnit?.Guid ?? Guid.NewGuid(),
                    Id = cart.BusinessUnit?.Id ?? -1
                };
                // Cost centre splits are mapped by the same helper used for item-level
                // CostCenterAllocations, so a null list becomes an empty collection rather than
                // null.
                newCart.DefaultAllocationSplit = getDefaultAllocationSplits(cart.DefaultAllocationSplit);
                newCart.SubmittedBy = cart.SubmittedBy;
                // Awaited before the rest of the cart is filled, because car items inside may each
                // trigger up to two logo downloads; items come back in source order, minus any
                // item whose sector type and concrete class do not match.
                var items = await getCartItems(cart.Items, attachmentServiceClient);
                newCart.Items = items;

                // CartStatusFromService converts the service status type; when Status is null the
                // Type falls back to the enum's zero value, and the text parts fall back to "".
                newCart.Status = new Status<CartStatusType>
                {
                    Type = cart.Status?.Type.CartStatusFromService() ?? 0,
                    Description = cart.Status?.Description ?? "",
                    Colour = cart.Status?.Colour ?? ""
                };

                newCart.ApprovalGuid = cart.ApprovalGuid;
                // Missing totals become zero amounts, but CurrencyCode is copied as-is and may
                // remain null, so code that formats the total must handle a null currency.
                newCart.Total = new Total
                {
                    TotalExcl = cart.Total?.TotalExcl ?? 0m,
                    Tax = cart.Total?.Tax ?? 0m,
                    TotalIncl = cart.Total?.TotalIncl ?? 0m,
                    CurrencyCode = cart.Total?.CurrencyCode
                };
                newCart.DateCreated = cart.DateCreated;
                newCart.LastModified = cart.LastModified;
                newCart.IsLocked = cart.IsLocked;
                // getCommentsList returns an ObservableCollection; ToList copies it into a plain
                // List because the cart's Comments property takes a list, whereas item Comments
                // keep the observable collection.
                newCart.Comments = getCommentsList(cart.Comments).ToList();
                // Cart attachments are tagged with this cart's id and GUID, whereas attachments
                // mapped for individual items in mapTravelCartItem get null for both.
                newCart.Attachments = getAttachmentList(cart.Id, cart.Guid, cart.Attachments);
                // ReasonForTravel is always created, with an Attachment object inside it even when
                // the source has none. Here a missing CodeId defaults to 0, while the
                // missed-savings and policy-breach reasons on items default it to -1. Size is the
                // length of the source FileBytes array, so an attachment without bytes reports 0.
                newCart.ReasonForTravel = new Comment
                {
                    Name = cart.ReasonForTravel?.Name ?? "",
                    Type = cart.ReasonForTravel?.Type.CommentTypeFromService() ?? 0,
                    Code = cart.ReasonForTravel?.Code ?? "",
                    CodeId = cart.ReasonForTravel?.CodeId ?? 0,
                    Value = cart.ReasonForTravel?.Value ?? "",
                    Attachment = new Attachment
                    {
                        Id = cart.ReasonForTravel?.Attachment?.Id ?? -1,
                        Guid = cart.ReasonForTravel?.Attachment?.Guid ?? Guid.NewGuid(),
                        TypeId = cart.ReasonForTravel?.Attachment?.TypeId ?? 0,
                        Type = cart.ReasonForTravel?.Attachment?.TypeId?.ToEnum<AttachmentType>() ??
                               AttachmentType.Unknown,
                        Name = cart.ReasonForTravel?.Attachment?.FileName ?? "",
                        Extension = cart.ReasonForTravel?.Attachment?.FileExt ?? "",
                        MimeType = cart.ReasonForTravel?.Attachment?.MimeType ?? "",
                        Size = cart.ReasonForTravel?.Attachment?.FileBytes?.Length ?? 0
                    }
                };
                // Every level of the payment tree (forms of payment, card, 3-D Secure, miles,
                // voucher, settlement card) is created even when the source branch is null. GUID
                // fields without a source value get new random GUIDs, numbers become 0 and flags
                // false. Card number, Discovery card id and the 3-D Secure strings are copied
                // as-is, so they may stay null.
                newCart.PaymentDetails = new PaymentDetails
                {
                    FormsOfPayment = new FormsOfPayment
                    {
                        Card = new CardPayment
                        {
                            CardGuid = cart.PaymentDetails?.FormsOfPayment?.Card?.CardGuid ?? Guid.NewGuid(),
                            DiscoveryCardId = cart.PaymentDetails?.FormsOfPayment?.Card?.DiscoveryCardId,
                            CardNumber = cart.PaymentDetails?.FormsOfPayment?.Card?.CardNumber,
                            ExpiryMonth = cart.PaymentDetails?.FormsOfPayment?.Card?.ExpiryMonth ?? 0,
                            ExpiryYear = cart.PaymentDetails?.FormsOfPayment?.Card?.ExpiryYear ?? 0,
                            Amount = cart.PaymentDetails?.FormsOfPayment?.Card?.Amount ?? 0m,
                            Secure3D = new Secure3D
                            {
                                TransactionId = cart.PaymentDetails?.FormsOfPayment?.Card?.Secure3D?.TransactionId,
                                EciFlag = cart.PaymentDetails?.FormsOfPayment?.Card?.Secure3D?.EciFlag,
                                XId = cart.PaymentDetails?.FormsOfPayment?.Card?.Secure3D?.XId,
                                Cavv = cart.PaymentDetails?.FormsOfPayment?.Card?.Secure3D?.Cavv,
                                Amount = cart.PaymentDetails?.FormsOfPayment?.Card?.Secure3D?.Amount,
                                Enrolled = cart.PaymentDetails?.FormsOfPayment?.Card?.Secure3D?.Enrolled ?? false,
                                NoSecure3D =
                                    cart.PaymentDetails?.FormsOfPayment?.Card?.Secure3D?.NoSecure3D ?? false
                            }
                        },
                        DiscoveryMiles = new DiscoveryMilesPayment
                        {
                            MilesUsed = cart.PaymentDetails?.FormsOfPayment?.DiscoveryMiles?.MilesUsed ?? 0,
                            Amount = cart.PaymentDetails?.FormsOfPayment?.DiscoveryMiles?.Amount ?? 0m,
                            ConversionRate = cart.PaymentDetails?.FormsOfPayment?.DiscoveryMiles?.ConversionRate ?? 0m
                        },
                        Voucher = new VoucherPayment
                        {
                            VoucherGuid = cart.PaymentDetails?.FormsOfPayment?.Voucher?.VoucherGuid ?? Guid.NewGuid(),
                            DrawWinnerGuid = cart.PaymentDetails?.FormsOfPayment?.Voucher?.DrawWinnerGuid ??
                                             Guid.NewGuid(),
                            VoucherAmountGuid =
                                cart.PaymentDetails?.FormsOfPayment?.Voucher?.VoucherAmountGuid ?? Guid.NewGuid(),
                            Amount = cart.PaymentDetails?.FormsOfPayment?.Voucher?.Amount ?? 0
                        }
                    },
                    CorporateSettlementCard = new SettlementCard
                    {
                        Guid = cart.PaymentDetails?.CorporateSettlementCard?.Guid ?? Guid.NewGuid(),
                        Description = cart.PaymentDetails?.CorporateSettlementCard?.Description ?? "",
                        Type = cart.PaymentDetails?.CorporateSettlementCard?.Type ?? "",
                        Active = cart.PaymentDetails?.CorporateSettlementCard?.Active ?? false,
                        CompanyGuid = cart.PaymentDetails?.CorporateSettlementCard?.CompanyGuid ?? Guid.NewGuid(),
                        UserId = cart.PaymentDetails?.CorporateSettlementCard?.UserId ?? -1,
                        CardHolder = cart.PaymentDetails?.CorporateSettlementCard?.CardHolder ?? "",
                        CardProvider = cart.PaymentDetails?.CorporateSettlementCard?.CardProvider ?? "",
                        CardNumber = cart.PaymentDetails?.CorporateSettlementCard?.CardNumber ?? "",
                        AppliesToSessionGuid = cart.PaymentDetails?.CorporateSettlementCard?.AppliesToSessionGuid ??
                                               Guid.NewGuid(),
                        CardInPocket = cart.PaymentDetails?.CorporateSettlementCard?.CardInPocket ?? false,
                        CardEdited = cart.PaymentDetails?.CorporateSettlementCard?.CardEdited ?? false,
                        NoCompanyCard = cart.PaymentDetails?.CorporateSettlementCard?.NoCompanyCard ?? false,
                        ExpiryMonth = cart.PaymentDetails?.CorporateSettlementCard?.ExpiryMonth ?? 0,
                        ExpiryYear = cart.PaymentDetails?.CorporateSettlementCard?.ExpiryYear ?? 0
                    }
                };
                // Each permission flag defaults to false when the permissions object is absent, so
                // a missing block behaves like a user with none of these rights.
                newCart.Permissions = new TravelPermissions
                {
                    IsSuperUser = cart.Permissions?.IsSuperUser ?? false,
                    CanManageCostCenters = cart.Permissions?.CanManageCostCenters ?? false,
                    ShowExtraBuCostAllocation = cart.Permissions?.ShowExtraBuCostAllocation ?? false,
                    HasTravelRequestForms = cart.Permissions?.HasTravelRequestForms ?? false,
                    HasTravelQuotes = cart.Permissions?.HasTravelQuotes ?? false
                };
                // TMC company falls back to Id -1, empty name, a new GUID and CompanyType.Tmc when
                // the source Tmc or its converted type is null.
                newCart.Tmc = new Company
                {
                    Id = cart.Tmc?.Id ?? -1,
                    Name = cart.Tmc?.Name ?? "",
                    Guid = cart.Tmc?.Guid ?? Guid.NewGuid(),
                    Type = cart.Tmc?.Type.TravelCompanyTypeFromService() ?? CompanyType.Tmc
                };
                newCart.Pcc = cart.Pcc;
                newCart.IataNumber = cart.IataNumber;
                newCart.LastTravelDate = cart.LastTravelDate;
                newCart.IsFutureTrip = cart.IsFutureTrip;
                // Boolean booking options default to false; QueueStatusId and ApprovalComments are
                // copied unchanged and can be null, while ApprovalFlows goes through
                // getApprovalFlowList and so is never null.
                newCart.BookingSettings = new TravelBookingOptions
                {
                    TestBooking = cart.BookingSettings?.TestBooking ?? false,
                    ValidateOnly = cart.BookingSettings?.ValidateOnly ?? false,
                    QueueToConsultant = cart.BookingSettings?.QueueToConsultant ?? false,
                    QueueBooking = cart.BookingSettings?.QueueBooking ?? false,
                    QueueStatusId = cart.BookingSettings?.QueueStatusId,
                    IsConsultantBooking = cart.BookingSettings?.IsConsultantBooking ?? false,
                    HasOfflineSectors = cart.BookingSettings?.HasOfflineSectors ?? false,
                    ApprovalComments = cart.BookingSettings?.ApprovalComments,
                    ApprovalFlows = getApprovalFlowList(cart.BookingSettings?.ApprovalFlows)
                };
                // Cart-level travellers use the full Traveller model (age category, e-mail, guest
                // flag and so on), unlike the TravellerBase lists built for rooms, cars and
                // transfers.
                newCart.Travellers = getTravellerList(cart.Travellers);
                mappedData.Add(newCart);
            }

            // The cart list is wrapped with the same fixed success message as the overview list.
            return new Result<List<TravelCart>>(true,
                true,
                mappedData, "Trip Itinerary mapped successfully");
        }

        /// <summary>
        /// Failure counterpart for the detailed cart list: data is null and the caller's failure
        /// type, exception and message pass through unchanged.
        /// </summary>
        public static Result<List<ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType.TravelCart>>
            TripListDetailsResponseModelToFailure(
                FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<TravelCart>>(false, false, null, userMessage,
                failureType, exception);
        }

        /// <summary>
        /// Maps upcoming itinerary entries, where each service row already flattens one cart item
        /// with its flight, car and transfer fields. Only the car pick-up logo involves I/O, and it
        /// is awaited per row, so rows without a usable logo GUID add no download.
        /// </summary>
        public static async Task<Result<List<TravelCartSummary>>>
            FutureTripDetailsResponseModelToSuccess(
                List<ValdaDor.Mobile.Services.Models.Travel.Itinerary.TravelCartSummary> response,
                IAttachmentServiceClient attachmentServiceClient)
        {
            // Null response gives the unsuccessful "Response was empty" result; an empty list maps
            // to a successful empty list.
            if (response == null)
                return new Result<List<Platform.Models.DataModels.Travel.Itinerary.TravelCartSummary>>(false, false,
                    null, "Response was empty");


            var mappedData = new List<Platform.Models.DataModels.Travel.Itinerary.TravelCartSummary>();


            foreach (var trip in response)
            {
                // A fresh summary is filled field by field; the same object is later referred to
                // as result before being added.
                var tripItinerary = new Platform.Models.DataModels.Travel.Itinerary.TravelCartSummary();

                tripItinerary.Id = trip.Id;
                // Cart status and item status are mapped separately, each falling back to the zero
                // enum value and empty text when its source object is null.
                tripItinerary.CartStatus = new Status<CartStatusType>
                {
                    Type = trip.CartStatus?.Type.CartStatusFromService() ?? 0,
                    Description = trip.CartStatus?.Description ?? "",
                    Colour = trip.CartStatus?.Colour ?? ""
                };
                tripItinerary.CartGuid = trip.CartGuid;
                // Text fields here follow one of two fallbacks: names, codes and locations use ""
                // when null, while order, confirmation and ticket numbers, check-in terminal and
                // transfer meeting place use "-" when null or empty.
                tripItinerary.TripName = trip.TripName ?? "";
                tripItinerary.TripReference = trip.TripReference ?? "";
                tripItinerary.ApprovalGuid = trip.ApprovalGuid;
                tripItinerary.LastTravelDate = trip.LastTravelDate;
                tripItinerary.ItemNumber = trip.ItemNumber;
                tripItinerary.ItemStatus = new Status<CartItemStatusType>
                {
                    Type = trip.CartItemStatus?.Type.CartItemStatusFromService() ?? 0,
                    Description = trip.CartItemStatus?.Description ?? "",
                    Colour = trip.CartItemStatus?.Colour ?? ""
                };
                tripItinerary.Quantity = trip.Quantity;
                tripItinerary.SegmentGuid = trip.SegmentGuid;
                tripItinerary.ParentItemNumber = trip.ParentItemNumber;
                // The sector Type is converted with SectorTypeToService and defaults to
                // SectorType.All when the sector is missing; Id falls back to -1 and Name to "".
                tripItinerary.Sector = new Sector
                {
                    Type = trip.Sector?.Type.SectorTypeToService() ?? SectorType.All,
                    Id = trip.Sector?.Id ?? -1,
                    Name = trip.Sector?.Description ?? ""
                };
                tripItinerary.Vendor = new Vendor
                {
                    CompanyId = trip.Vendor?.CompanyId ?? -1,
                    Code = trip.Vendor?.Code ?? "",
                    Name = trip.Vendor?.Name ?? ""
                };
                // Display placeholders: an empty or null order number becomes "-", so "-" cannot
                // be told apart from a real order number of "-".
                tripItinerary.OrderNumber = string.IsNullOrEmpty(trip.OrderNumber) ? "-" : trip.OrderNumber;
                tripItinerary.ConfirmationNumber =
                    string.IsNullOrEmpty(trip.ConfirmationNumber) ? "-" : trip.ConfirmationNumber;
                tripItinerary.ItemStartDate = trip.ItemStartDate;
                tripItinerary.ItemEndDate = trip.ItemEndDate;
                tripItinerary.TicketNumber = string.IsNullOrEmpty(trip.TicketNumber) ? "-" : trip.TicketNumber;
                tripItinerary.StartLocationCode = trip.StartLocationCode ?? "";
                tripItinerary.StartLocationName = trip.StartLocationName ?? "";
                tripItinerary.EndLocationCode = trip.EndLocationCode ?? "";
                tripItinerary.EndLocationName = trip.EndLocationName ?? "";

                // Concatenating a null string yields the other operand, so vendor code "AB" and
                // flight number "123" give "AB123", a missing vendor gives just "123", and both
                // missing give "".
                tripItinerary.FlightNumber = trip.Vendor?.Code + trip.FlightNumber;
                tripItinerary.CheckInTerminal = string.IsNullOrEmpty(trip.CheckInTerminal) ? "-" : trip.CheckInTerminal;
                tripItinerary.AircraftType = trip.AircraftType ?? "";
                tripItinerary.FlightRoute = trip.FlightRoute ?? "";
                // The carrier logo URL is only built when the vendor code has text; otherwise the
                // logo is "".
                tripItinerary.FlightCarrierLogo = string.IsNullOrEmpty(trip.Vendor?.Code)
                    ? ""
                    : TravelServiceConstants.AirTaleLogoUrl(trip.Vendor?.Code);
                tripItinerary.CabinId = trip.CabinId;
                tripItinerary.CabinDescription = trip.CabinDescription ?? "";

                tripItinerary.CarPickUpId = trip.CarPickUpId;
                // The pick-up logo GUID is turned into text for mapCarVendorLogo, which returns an
                // empty array for null, empty or all-zero input and also for unparseable text or
                // failed downloads, because it catches every exception.
                tripItinerary.CarPickUpLogo =
                    await mapCarVendorLogo(trip.CarPickUpLogoGuid.ToString(), attachmentServiceClient);
                tripItinerary.CarPickUpName = trip.CarPickUpName ?? "";
                tripItinerary.CarPickUpEmailAddress = trip.CarPickUpEmailAddress ?? "";
                tripItinerary.CarPickUpEmergencyNumber1 = trip.CarPickUpEmergencyNumber1 ?? "";
                tripItinerary.CarPickUpAddress1 = trip.CarPickUpAddress1 ?? "";
                tripItinerary.CarDescription = trip.CarDescription ?? "";
                // Duration is end minus start, so a start at 10:00 and an end at 14:30 on the same
                // day gives 4 hours 30 minutes; an end before the start gives a negative span.
                tripItinerary.Duration = trip.ItemEndDate - trip.ItemStartDate;

                tripItinerary.TransferMeetingPlace =
                    string.IsNullOrEmpty(trip.TransferMeetingPlace) ? "-" : trip.TransferMeetingPlace;
                // Inbound flight details always exist, with empty text for any part the source
                // lacks.
                tripItinerary.TransferInboundFlight = new Platform.Models.DataModels.Travel.Cart.Transfer.InboundFlight
                {
                    FlightNumber = trip.InboundFlight?.FlightNumber ?? "",
                    VendorCode = trip.InboundFlight?.VendorCode ?? "",
                    VendorName = trip.InboundFlight?.VendorName ?? ""
                };
                // Each pick-up address text field becomes "-" when null or empty. Latitude and
                // longitude are copied as they are and may be null. This differs from
                // mapTransferItem, which defaults them to 0.0.
                tripItinerary.TransferPickUpLocation = new Address
                {
                    Name = string.IsNullOrEmpty(trip.TransferPickUpLocation?.Name)
                        ? "-"
                        : trip.TransferPickUpLocation.Name,
                    Address1 = string.IsNullOrEmpty(trip.TransferPickUpLocation?.Address1)
                        ? "-"
                        : trip.TransferPickUpLocation.Address1,
                    Address2 = string.IsNullOrEmpty(trip.TransferPickUpLocation?.Address2)
                        ? "-"
                        : trip.TransferPickUpLocation.Address2,
                    City = string.IsNullOrEmpty(trip.TransferPickUpLocation?.City)
                        ? "-"
                        : trip.TransferPickUpLocation.City,
                    CountryCode = string.IsNullOrEmpty(trip.TransferPickUpLocation?.CountryCode)
                        ? "-"
                        : trip.TransferPickUpLocation.CountryCode,
                    Country = string.IsNullOrEmpty(trip.TransferPickUpLocation?.Country)
                        ? "-"
                        : trip.TransferPickUpLocation.Country,
                    Latitude = trip.TransferPickUpLocation?.Latitude,
                    Longitude = trip.TransferPickUpLocation?.Longitude,
                    GooglePlaceId = string.IsNullOrEmpty(trip.TransferPickUpLocation?.GooglePlaceId)
                        ? "-"
                        : trip.TransferPickUpLocation.GooglePlaceId
                };
                // Drop-off address follows exactly the same rules as the pick-up address above.
                tripItinerary.TransferDropOffLocation = new Address
                {
                    Name = string.IsNullOrEmpty(trip.TransferDropOffLocation?.Name)
                        ? "-"
                        : trip.TransferDropOffLocation.Name,
                    Address1 = string.IsNullOrEmpty(trip.TransferDropOffLocation?.Address1)
                        ? "-"
                        : trip.TransferDropOffLocation.Address1,
                    Address2 = string.IsNullOrEmpty(trip.TransferDropOffLocation?.Address2)
                        ? "-"
                        : trip.TransferDropOffLocation.Address2,
                    City = string.IsNullOrEmpty(trip.TransferDropOffLocation?.City)
                        ? "-"
                        : trip.TransferDropOffLocation.City,
                    CountryCode = string.IsNullOrEmpty(trip.TransferDropOffLocation?.CountryCode)
                        ? "-"
                        : trip.TransferDropOffLocation.CountryCode,
                    Country = string.IsNullOrEmpty(trip.TransferDropOffLocation?.Country)
                        ? "-"
                        : trip.TransferDropOffLocation.Country,
                    Latitude = trip.TransferDropOffLocation?.Latitude,
                    Longitude = trip.TransferDropOffLocation?.Longitude,
                    GooglePlaceId = string.IsNullOrEmpty(trip.TransferDropOffLocation?.GooglePlaceId)
                        ? "-"
                        : trip.TransferDropOffLocation.GooglePlaceId
                };
                // Transfer dates and times arrive already as text here and are only defaulted to
                // "" when null, unlike mapTransferItem, which formats them from DateTime values.
                tripItinerary.TransferPickUpDate = trip.TransferPickUpDate ?? "";
                tripItinerary.TransferPickUpTime = trip.TransferPickUpTime ?? "";
                tripItinerary.TransferDropOffDate = trip.TransferDropOffDate ?? "";
                tripItinerary.TransferDropOffTime = trip.TransferDropOffTime ?? "";
                // Traveller falls back to Id -1, a new GUID and empty name when the service row
                // has none.
                tripItinerary.Traveller = new User
                {
                    Id = trip.Traveller?.Id ?? -1,
                    Guid = trip.Traveller?.Guid ?? Guid.NewGuid(),
                    Name = trip.Traveller?.Name ?? ""
                };
                var result = tripItinerary;
                // Length is read without a null check because mapCarVendorLogo returns either an
                // empty array or a non-empty downloaded array on every path; HasPickUpLogo stays
                // at its default otherwise.
                if (result.CarPickUpLogo.Length != 0)
                    result.HasPickUpLogo = true;
                mappedData.Add(result);
            }


            // Summary list wrapped with the fixed success message, in the same order as the
            // response.
            return new Result<List<Platform.Models.DataModels.Travel.Itinerary.TravelCartSummary>>(true,
                true,
                mappedData, "Trip Itinerary mapped successfully");
        }

        public static Result<List<ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary.TravelCartSummary>>
            FutureTripDetailsResponseModelToFailure(
                FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<TravelCartSummary>>(false, false, null, userMessage,
                failureType, exception);
        }

        /// <summary>
        /// Wraps the integer from an add-attachment call as successful data; no range check is
        /// made, so any value, including 0 or negative, is reported as success.
        /// </summary>
        public static ResultPrimitive<int> AddAttachmentResponseModelToSuccess(int response)
        {
            return new ResultPrimitive<int>(true, true, response,
                "Attachment successfully added");
        }

        /// <summary>
        /// On failure the data is -1 instead of null, since the primitive result carries an int.
        /// </summary>
        public static ResultPrimitive<int> AddAttachmentResponseModelToFailure(
            FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new ResultPrimitive<int>(false, false, -1, userMessage,
                failureType, exception);
        }

        /// <summary>
        /// Downloads every listed trip document through attachmentRepository and builds one
        /// AttachmentTravel per document, stamped with the given cart id and GUID. Downloads run
        /// one at a time in list order, so the result follows the response order.
        /// </summary>
        public static async Task<Result<List<AttachmentTravel>>> TripDocumentResponseToSuccess(
            List<FileTravelAttachmentDetail> response, Guid cartGuid, int cartId,
            IAttachmentRepository attachmentRepository)
        {
            // A null response is reported as unsuccessful with "Response was empty", and no
            // download is attempted.
            if (response == null)
                return new Result<List<AttachmentTravel>>(false, false, null, "Response was empty");

            var mappedData = new List<AttachmentTravel>();


            foreach (var attachment in response)
            {
                // The attachment type comes from TypeId through ToEnum, and falls back to Unknown
                // when TypeId is null; the final argument is passed as false for every document.
                var attachmentResult =
                    await attachmentRepository.DownloadAndSaveAttachmentLocally(attachment.Guid, attachment.Id,
                        attachment.TypeId?.ToEnum<AttachmentType>() ?? AttachmentType.Unknown, false);
                // A single failed download ends the whole method with an exception, the result's
                // own exception when it has one and otherwise a plain Exception, so documents
                // already downloaded in earlier iterations are not returned and the caller must
                // catch it.
                if (attachmentResult.HasFailed)
                    throw attachmentResult.Exception ?? new Exception();
                // Fields describing the stored file (id, names, paths, size, sync status) come
                // from the downloaded result, with defaults if its Data is null; ItemNumber,
                // Sector, CanDelete and CategoryType always come from the service record.
                var tripDocument = new AttachmentTravel
                {
                    CartGuid = cartGuid,
                    CartId = cartId,
                    Id = attachmentResult.Data?.Id ?? -1,
                    Guid = attachmentResult.Data?.Guid ?? Guid.NewGuid(),
                    TypeId = attachmentResult.Data?.TypeId ?? 0,
                    Type = attachmentResult.Data?.Type ?? AttachmentType.Unknown,
                    Name = attachmentResult.Data?.Name ?? "",
                    CleanName = attachmentResult.Data?.CleanName ?? "",
                    Extension = attachmentResult.Data?.Extension ?? "",
                    MimeType = attachmentResult.Data?.MimeType ?? "",
                    IsLoading = attachmentResult.Data?.IsLoading ?? false,
                    LocalPath = attachmentResult.Data?.LocalPath,
                    ThumbnailPath = attachmentResult.Data?.ThumbnailPath ?? "",
                    FileType = attachmentResult.Data?.FileType ?? AttachmentFileType.NotAttachment,
                    Size = attachmentResult.Data?.Size ?? 0,
                    FileSize = attachmentResult.Data?.FileSize ?? "",
                    SyncStatus = attachmentResult.Data?.SyncStatus ?? SyncStatusType.Successful,
                    ItemNumber = attachment.ItemNumber,
                    Sector = new Sector
                    {
                        Type = attachment.Sector?.Type.SectorTypeToService() ?? SectorType.All,
                        Id = attachment.Sector?.Id ?? -1,
                        Name = attachment.Sector?.Description ?? ""
                    },
                    CanDelete = attachment.CanDelete,
                    CategoryType = attachment.CategoryType.TravelAttachmentCategoryFromService()
                };
                mappedData.Add(tripDocument);
            }

            // Unlike the cart mappers, this success message is taken from LocalizationHelper, so
            // its text follows the app's language.
            return new Result<List<AttachmentTravel>>(true,
                true,
                mappedData, LocalizationHelper.Localize(LocalizationKey.Success));
        }

        public static Result<List<AttachmentTravel>>
            TripDocumentResponseToFailure(
                FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<AttachmentTravel>>(false, false, null, userMessage,
                failureType, exception);
        }

        #endregion

        #region TRANSFER UPDATE

        /// <summary>
        /// Maps live transfer updates one to one with LINQ; driver position, ETA and locations are
        /// copied unchanged and only the update type is converted.
        /// </summary>
        public static Result<List<Platform.Models.DataModels.Travel.Transfer.TransferUpdate>>
            TransferUpdateListToSuccess(
                List<Services.Models.Travel.Transfer.TransferUpdate> response)
        {
            // Null response is reported as unsuccessful with "Response was empty"; an empty list
            // maps to a successful empty list.
            if (response == null)
                return new
                    Result<List<Platform.Models.DataModels.Travel.Transfer.TransferUpdate>>(false, false, null,
                        "Response was empty");

            var mappedData = response.Select(update => new Platform.Models.DataModels.Travel.Transfer.TransferUpdate
            {
                Id = update.Id,
                Type = update.Type.TransferUpdateTypeFromService(),
                PickupDate = update.PickupDate,
                PickupLocation = update.PickupLocation,
                DropOffLocation = update.DropOffLocation,
                DriverName = update.DriverName,
                DriverEta = update.DriverEta,
                DriverLatitude = update.DriverLatitude,
                DriverLongitude = update.DriverLongitude,
                IsCancelled = update.IsCancelled,
                CartId = update.CartId,
                CartGuid = update.CartGuid,
                ItemNumber = update.ItemNumber,
                TripReference = update.TripReference
            }).ToList();


            // Success uses the localized success text, as the trip document mapper does.
            return new
                Result<List<Platform.Models.DataModels.Travel.Transfer.TransferUpdate>>(true,
                    true,
                    mappedData, LocalizationHelper.Localize(LocalizationKey.Success));
        }

        /// <summary>
        /// Failure counterpart for transfer updates, passing failure type, exception and message
        /// through with null data.
        /// </summary>
        public static
            Result<List<Platform.Models.DataModels.Travel.Transfer.TransferUpdate>>
            TransferUpdateListToFailure(
                FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new
                Result<List<Platform.Models.DataModels.Travel.Transfer.TransferUpdate>>(false, false,
                    null, userMessage,
                    failureType, exception);
        }

        #endregion

        #region TravelCart

        /// <summary>
        /// Builds the item collection for one cart. The generic parameter lets any list of service
        /// cart items be passed, and each element is checked at run time against the concrete item
        /// class for its sector. Items are processed in order and awaited one by one, because car
        /// items may download logos.
        /// </summary>
        private static async Task<ObservableCollection<TravelCartItem>> getCartItems<TServiceCartItemType>(
            List<TServiceCartItemType> items,
            IAttachmentServiceClient attachmentServiceClient)
            where TServiceCartItemType : Services.Models.Cart.CartItemType.TravelCartItem
        {
            var cartItems = new ObservableCollection<TravelCartItem>();

            // A null item list yields an empty collection, so a cart's Items is never null after
            // mapping.
            if (items == null)
                return cartItems;


            // The sector type decides which mapper runs: the type and the object's runtime class
            // must both match, otherwise the item is dropped. A null sector or any unlisted type
            // falls to the default branch.
            foreach (var item in items) //Check it is a valid itemtype
                switch (item.Sector?.Type)
                {
                    // Air and bus items share the flight mapper, so a bus item must be an
                    // AirCartItem instance to be kept.
                    case Services.Models.Enums.SectorType.Air:
                    case Services.Models.Enums.SectorType.Bus:
                        // Inside a switch within foreach, continue moves to the next item, so an
                        // item whose class does not match its sector is left out of the result
                        // entirely rather than mapped as a plain item.
                        if (item is not Services.Models.Cart.CartItemType.AirCartItem flightItem)
                            continue;
                        cartItems.Add(mapAirItem(flightItem));
                        break;
                    case Services.Models.Enums.SectorType.Hotel:
                        if (item is not Services.Models.Cart.CartItemType.HotelCartItem hotelItem)
                            continue;
                        cartItems.Add(mapHotelItem(hotelItem));
                        break;
                    case Services.Models.Enums.SectorType.Car:
                        if (item is not Services.Models.Cart.CartItemType.CarCartItem carItem)
                            continue;
                        // The only awaited branch, because mapCarItem fetches pick-up and drop-off
                        // vendor logos before returning.
                        cartItems.Add(await mapCarItem(carItem, attachmentServiceClient));
                        break;
                    case Services.Models.Enums.SectorType.Transfer:
                        if (item is not Services.Models.Cart.CartItemType.TransferCartItem transferItem)
                            continue;
                        cartItems.Add(mapTransferItem(transferItem));
                        break;
                    // Items with no sector, or a sector type not listed above, still appear, but
                    // only with the shared base fields and no sector-specific details.
                    default:
                        var newTravelCartItem = new TravelCartItem();
                        mapTravelCartItem(newTravelCartItem, item);
                        cartItems.Add(newTravelCartItem);
                        break;
                }

            return cartItems;
        }


        /// <summary>
        /// Fills the fields common to all cart items onto an already created item. The sector
        /// mappers call it after building their own parts, and it sets none of the fields they set,
        /// so the order does not overwrite anything.
        /// </summary>
        private static void mapTravelCartItem(TravelCartItem newItem,
            Services.Models.Cart.CartItemType.TravelCartItem originalItem)
        {
            newItem.ItemNumber = originalItem.ItemNumber;
            newItem.Quantity = originalItem.Quantity;
            newItem.SegmentGuid = originalItem.SegmentGuid;
            // Sector mapping matches the summary and document mappers: SectorTypeToService
            // conversion, All when missing, Id -1 and Name "".
            newItem.Sector = new Sector
            {
                Type = originalItem.Sector?.Type.SectorTypeToService() ?? SectorType.All,
                Id = originalItem.Sector?.Id ?? -1,
                Name = originalItem.Sector?.Description ?? ""
            };
            newItem.Status = new Status<CartItemStatusType>
            {
                Type = originalItem.Status?.Type.CartItemStatusFromService() ?? 0,
                Description = originalItem.Status?.Description ?? "",
                Colour = originalItem.Status?.Colour ?? ""
            };
            newItem.CostCenterAllocations = getDefaultAllocationSplits(originalItem.CostCenterAllocations);
            // Item attachments receive null cart id and GUID, unlike the cart-level list, which
            // passes the cart's own values.
            newItem.Attachments = getAttachmentList(null, null, originalItem.Attachments);
            newItem.DateCreated = originalItem.DateCreated;
            newItem.LastModified = originalItem.LastModified;
            // A null or empty confirmation number is shown as "-", while a missing description
            // becomes "".
            newItem.ConfirmationNumber = string.IsNullOrEmpty(originalItem.ConfirmationNumber)
                ? "-"
                : originalItem.ConfirmationNumber;
            newItem.Description = originalItem.Description ?? "";
            newItem.Comments = getCommentsList(originalItem.Comments);
            newItem.System = new TravelSystem
            {
                Name = originalItem.System?.Name ?? "",
                Id = originalItem.System?.Id ?? -1
            };
            // Missed-savings reason is always present; its Type defaults to CommentType.Unknown
            // and CodeId to -1, and its Attachment is built with a new GUID and size 0 when the
            // source has none.
            newItem.MissedSavingsReason = new Comment
            {
                Name = originalItem.MissedSavingsReason?.Name ?? "",
                Type = originalItem.MissedSavingsReason?.Type.CommentTypeFromService() ?? CommentType.Unknown,
                Code = originalItem.MissedSavingsReason?.Code ?? "",
                CodeId = originalItem.MissedSavingsReason?.CodeId ?? -1,
                Value = originalItem.MissedSavingsReason?.Value ?? "",
                Attachment = new Attachment
                {
                    Id = originalItem.MissedSavingsReason?.Attachment?.Id ?? -1,
                    Guid = originalItem.MissedSavingsReason?.Attachment?.Guid ?? Guid.NewGuid(),
                    TypeId = originalItem.MissedSavingsReason?.Attachment?.TypeId ?? 0,
                    Type = originalItem.MissedSavingsReason?.Attachment?.TypeId?.ToEnum<AttachmentType>() ??
                           AttachmentType.Unknown,
                    Name = originalItem.MissedSavingsReason?.Attachment?.FileName ?? "",
                    Extension = originalItem.MissedSavingsReason?.Attachment?.FileExt ?? "",
                    MimeType = originalItem.MissedSavingsReason?.Attachment?.MimeType ?? "",
                    Size = originalItem.MissedSavingsReason?.Attachment?.FileBytes?.Length ?? 0
                }
            };
            // Policy-breach reason follows the same shape and defaults as the missed-savings
            // reason above.
            newItem.PolicyBreachReason = new Comment
            {
                Name = originalItem.PolicyBreachReason?.Name ?? "",
                Type = originalItem.PolicyBreachReason?.Type.CommentTypeFromService() ?? CommentType.Unknown,
                Code = originalItem.PolicyBreachReason?.Code ?? "",
                CodeId = originalItem.PolicyBreachReason?.CodeId ?? -1,
                Value = originalItem.PolicyBreachReason?.Value ?? "",
                Attachment = new Attachment
                {
                    Id = originalItem.PolicyBreachReason?.Attachment?.Id ?? -1,
                    Guid = originalItem.PolicyBreachReason?.Attachment?.Guid ?? Guid.NewGuid(),
                    TypeId = originalItem.PolicyBreachReason?.Attachment?.TypeId ?? 0,
                    Type = originalItem.PolicyBreachReason?.Attachment?.TypeId?.ToEnum<AttachmentType>() ??
                           AttachmentType.Unknown,
                    Name = originalItem.PolicyBreachReason?.Attachment?.FileName ?? "",
                    Extension = originalItem.PolicyBreachReason?.Attachment?.FileExt ?? "",
                    MimeType = originalItem.PolicyBreachReason?.Attachment?.MimeType ?? "",
                    Size = originalItem.PolicyBreachReason?.Attachment?.FileBytes?.Length ?? 0
                }
            };
            newItem.Locality = originalItem.Locality.LocalityToData();
            newItem.OrderNumber = originalItem.OrderNumber ?? "";
            newItem.OrderTimeStamp = originalItem.OrderTimeStamp;

            // Every item mapped here is marked as not last; nothing in this mapper clears the flag
            // for the final item, so any later code that needs the last item flagged must set it
            // itself.
            newItem.IsNotLastItem = true;
        }

        /// <summary>
        /// Maps basic traveller records for rooms, cars and transfers; a null list gives an empty
        /// collection, and names default to "" when null.
        /// </summary>
        private static ObservableCollection<TravellerBase> mapTravellers(
            List<Services.Models.Shared.TravellerBase> travellers)
        {
            var mappedTravellers = new ObservableCollection<TravellerBase>();

            if (travellers == null)
                return mappedTravellers;

            foreach (var traveller in travellers)
                mappedTravellers.Add(new TravellerBase
                {
                    Id = traveller.Id,
                    FirstName = traveller.FirstName ?? "",
                    LastName = traveller.LastName ?? ""
                });

            return mappedTravellers;
        }

        /// <summary>
        /// Builds an air cart item with its flight, fare, bag allowance, traveller fares, schedule,
        /// connecting flights and airport taxes. Every nested object is created even when the
        /// flight itself is missing, with ids of -1, zero counts and empty or "-" text.
        /// </summary>
        private static AirCartItem mapAirItem(Services.Models.Cart.CartItemType.AirCartItem item)
        {
            var newAirItem = new AirCartItem
            {
                Flight = new Platform.Models.DataModels.Travel.Cart.Air.Flight
                {
                    Id = item.Flight?.Id ?? -1,
                    FlightNumber = item.Flight?.FlightNumber ?? "",
                    FullFlightNumber = item.Flight?.FullFlightNumber ?? "",
                    TicketNumber = string.IsNullOrEmpty(item.Flight?.TicketNumber) ? "-" : item.Flight?.TicketNumber,
                    StageNumber = item.Flight?.StageNumber ?? 0,
                    Route = item.Flight?.Route ?? "",
                    Layover = item.Flight?.Layover ?? TimeSpan.Zero,
                    HasTechnicalStops = item.Flight?.HasTechnicalStops ?? false,
                    IsOvernightFlight = item.Flight?.IsOvernightFlight ?? false,
                    CheckInTerminal = string.IsNullOrEmpty(item.Flight?.CheckInTerminal)
                        ? "-"
                        : item.Flight?.CheckInTerminal,
                    MealsIncluded = item.Flight?.MealsIncluded.MealIncludedTypeToData() ?? MealIncludedType.Unknown,
                    StartLocation = new MasterLocation
                    {
                        Id = item.Flight?.StartLocation?.Id ?? -1,
                        Name = item.Flight?.StartLocation?.Name ?? "",
                        Code = item.Flight?.StartLocation?.Code ?? "",
                        CountryCode = item.Flight?.StartLocation?.CountryCode ?? "",
                        Country = item.Flight?.StartLocation?.Country ?? "",
                        City = item.Flight?.StartLocation?.City ?? "",
                        Locality = item.Flight?.StartLocation?.Locality.LocalityToData() ?? Locality.Local,
                        Type = item.Flight?.StartLocation?.Type.LocationTypeToData() ?? LocationType.Location,
                        Longitude = item.Flight?.StartLocation?.Longitude,
                        Latitude = item.Flight?.StartLocation?.Latitude
                    },
                    EndLocation = new MasterLocation
                    {
                        Id = item.Flight?.EndLocation?.Id ?? -1,
                        Name = item.Flight?.EndLocation?.Name ?? "",
                        Code = item.Flight?.EndLocation?.Code ?? "",
                        CountryCode = item.Flight?.EndLocation?.CountryCode ?? "",
                        Country = item.Flight?.EndLocation?.Country ?? "",
                        City = item.Flight?.EndLocation?.City ?? "",
                        Locality = item.Flight?.EndLocation?.Locality.LocalityToData() ?? Locality.Local,
                        Type = item.Flight?.EndLocation?.Type.LocationTypeToData() ?? LocationType.Location,
                        Longitude = item.Flight?.EndLocation?.Longitude,
                        Latitude = item.Flight?.EndLocation?.Latitude
                    },
                    Aircraft = new Aircraft
                    {
                        Type = item.Flight?.Aircraft?.Type ?? "",
                        Name = item.Flight?.Aircraft?.Name ?? ""
                    },
                    Carrier = new Vendor
                    {
                        CompanyId = item.Flight?.Carrier?.CompanyId ?? -1,
                        Code = item.Flight?.Carrier?.Code ?? "",
                        Name = item.Flight?.Carrier?.Name ?? "",
                        Logo = TravelServiceConstants.AirTaleLogoUrl(item.Flight?.Carrier?.Code)
                    },
                    Fare = new Platform.Models.DataModels.Travel.Cart.Air.Fare
                    {
                        Id = item.Flight?.Fare?.Id ?? -1,
                        FareNumber = item.Flight?.Fare?.FareNumber ?? "",
                        Type = item.Flight?.Fare?.Type.FareTypeToData() ?? FareType.Unknown,
                        Class = new Class
                        {
                            Code = item.Flight?.Fare?.Class?.Code ?? "",
                            Description = item.Flight?.Fare?.Class?.Description ?? "",
                            Cabin = new Cabin
                            {
                                Id = item.Flight?.Fare?.Class?.Cabin?.Id ?? -1,
                                Description = string.IsNullOrEmpty(item.Flight?.Fare?.Class?.Cabin?.Description)
                                    ? "-"
                                    : item.Flight?.Fare?.Class?.Cabin?.Description
                            },
                            BagAllowance = new Bag
                            {
                                CheckedInCount = item.Flight?.Fare?.Class?.BagAllowance?.CheckedInCount ?? 0,
                                CheckedInWeight = item.Flight?.Fare?.Class?.BagAllowance?.CheckedInWeight ?? 0,
                                HandBaggageCount = item.Flight?.Fare?.Class?.BagAllowance?.HandBaggageCount ?? 0,
                                HandBaggageWeight = item.Flight?.Fare?.Class?.BagAllowance?.HandBaggageWeight ?? 0,
                                SportingEquipmentCount =
                                    item.Flight?.Fare?.Class?.BagAllowance?.SportingEquipmentCount ?? 0,
                                SportingEquipmentWeight =
                                    item.Flight?.Fare?.Class?.BagAllowance?.SportingEquipmentWeight ?? 0
                            }
                        }
                    },
                    TravellerFares = mapTravellerFares(item.Flight?.TravellerFares),
                    Schedule = new Schedule
                    {
                        StartDate = item.Flight?.Schedule?.StartDate,
                        EndDate = item.Flight?.Schedule?.EndDate,
                        Duration = item.Flight?.Schedule?.Duration
                    },
                    ConnectingFlights = mapConnectingFlights(item.Flight?.ConnectingFlights)
                },
                AirportTaxes = mapAirportTaxes(item.AirportTaxes)
            };

            // The item's start time is the flight schedule's start date, which is null when the
            // flight or its schedule is missing.
            newAirItem.BeginningDateTimeOfItem = item.Flight?.Schedule?.StartDate;

            mapTravelCartItem(newAirItem, item); // Also copy MainCartItem Props

            return newAirItem;
        }

        /// <summary>
        /// Airport taxes are copied with their amounts unchanged; only a null description is
        /// replaced by "".
        /// </summary>
        private static ObservableCollection<AirportTax> mapAirportTaxes(
            List<Services.Models.Travel.Cart.Air.AirportTax> airportTaxes)
        {
            var mappedTaxes = new ObservableCollection<AirportTax>();
            if (airportTaxes == null)
                return mappedTaxes;


            foreach (var tax in airportTaxes)
                mappedTaxes.Add(new Platform.Models.DataModels.Travel.Cart.Air.AirportTax
                {
                    TotalExcl = tax.TotalExcl,
                    Tax = tax.Tax,
                    TotalIncl = tax.TotalIncl,
                    CurrencyCode = tax.CurrencyCode,
                    Description = tax.Description ?? ""
                });

            return mappedTaxes;
        }

        /// <summary>
        /// Each traveller fare gets its ancillaries, its total and its discounted total. Missing
        /// totals become zero amounts, while the currency code may stay null.
        /// </summary>
        private static ObservableCollection<Platform.Models.DataModels.Travel.Cart.Air.TravellerFare>
            mapTravellerFares(
                List<Services.Models.Travel.Cart.Air.TravellerFare> travellerFares)
        {
            var mappedFares = new ObservableCollection<TravellerFare>();

            if (travellerFares == null)
                return mappedFares;

            foreach (var fare in travellerFares)
                mappedFares.Add(new Platform.Models.DataModels.Travel.Cart.Air.TravellerFare
                {
                    Id = fare.Id,
                    FirstName = fare.FirstName ?? "",
                    LastName = fare.LastName ?? "",
                    DiscountKey = fare.DiscountKey ?? "",
                    Ancillaries = mapAncillaries(fare.Ancillaries),
                    Total = new Total
                    {
                        TotalExcl = fare.Total?.TotalExcl ?? 0m,
                        Tax = fare.Total?.Tax ?? 0m,
                        TotalIncl = fare.Total?.TotalIncl ?? 0m,
                        CurrencyCode = fare.Total?.CurrencyCode
                    },
                    DiscountedTotal = new DiscountedTotal
                    {
                        TotalExcl = fare.DiscountedTotal?.TotalExcl ?? 0m,
                        Tax = fare.DiscountedTotal?.Tax ?? 0m,
                        TotalIncl = fare.DiscountedTotal?.TotalIncl ?? 0m,
                        CurrencyCode = fare.DiscountedTotal?.CurrencyCode,
                        Percent = fare.DiscountedTotal?.Percent ?? 0m,
                        Saving = fare.DiscountedTotal?.Saving ?? 0m
                    }
                });

            return mappedFares;
        }

        /// <summary>
        /// Ancillaries map one to one with names and codes defaulted to ""; a null list gives an
        /// empty list rather than an observable collection.
        /// </summary>
        private static List<Platform.Models.DataModels.Travel.Cart.Air.Ancillary> mapAncillaries(
            List<Services.Models.Travel.Cart.Air.Ancillary> ancillaries)
        {
            var result = new List<Platform.Models.DataModels.Travel.Cart.Air.Ancillary>();
            if (ancillaries == null)
                return result;

            result.AddRange(ancillaries.Select(ancillary => new
                Platform.Models.DataModels.Travel.Cart.Air.Ancillary
                {
                    ItemNumber = ancillary.ItemNumber,
                    Quantity = ancillary.Quantity,
                    SegmentGuid = ancillary.SegmentGuid,
                    TravellerId = ancillary.TravellerId,
                    Description = ancillary.Description ?? "",
                    Code = ancillary.Code ?? "",
                    Name = ancillary.Name ?? "",
                    Total = new Total
                    {
                        TotalExcl = ancillary.Total?.TotalExcl ?? 0m,
                        Tax = ancillary.Total?.Tax ?? 0m,
                        TotalIncl = ancillary.Total?.TotalIncl ?? 0m,
                        CurrencyCode = ancillary.Total?.CurrencyCode
                    },
                    OrderNumber = ancillary.OrderNumber ?? "",
                    OrderTimeStamp = ancillary.OrderTimeStamp
                }));

            return result;
        }

        /// <summary>
        /// Maps connecting flight legs, leaving out every leg whose StageNumber is -1. The last leg
        /// kept is flagged IsLastConnectingFlight so the UI can tell where the chain ends.
        /// </summary>
        private static ObservableCollection<Platform.Models.DataModels.Travel.Cart.Air.Flight>
            mapConnectingFlights(List<Services.Models.Travel.Cart.Air.ConnectingFlight> connectingFlights)
        {
            var connectingFlightsList = new ObservableCollection<Platform.Models.DataModels.Travel.Cart.Air.Flight>();

            // The check returns early when there are no legs, or when no leg has a stage number of
            // 0 or more. Passing it means at least one leg will survive the loop below, because
            // any stage number greater than -1 is not equal to -1.
            if (connectingFlights == null || !connectingFlights.Any(
                    x => x.StageNumber > -1))
                return connectingFlightsList;

            foreach (var connectingFlight in connectingFlights)
            {
                // Only the exact value -1 is skipped; other negative stage numbers are kept if at
                // least one non-negative leg let the method past the guard.
                if (connectingFlight.StageNumber == -1)
                    continue;

                connectingFlightsList.Add(new Platform.Models.DataModels.Travel.Cart.Air.Flight
                {
                    Id = connectingFlight.Id,
                    FlightNumber = connectingFlight.FlightNumber ?? "",
                    FullFlightNumber = connectingFlight.FullFlightNumber ?? "",
                    TicketNumber = string.IsNullOrEmpty(connectingFlight.TicketNumber)
                        ? "-"
                        : connectingFlight.TicketNumber,
                    Route = connectingFlight.Route ?? "",
                    Layover = connectingFlight.Layover,
                    HasTechnicalStops = connectingFlight.HasTechnicalStops,
                    IsOvernightFlight = connectingFlight.IsOvernightFlight,
                    CheckInTerminal = string.IsNullOrEmpty(connectingFlight.CheckInTerminal)
                        ? "-"
                        : connectingFlight.CheckInTerminal,
                    MealsIncluded = connectingFlight.MealsIncluded.MealIncludedTypeToData(),
                    StartLocation = new MasterLocation
                    {
                        Id = connectingFlight.StartLocation?.Id ?? -1,
                        Name = connectingFlight.StartLocation?.Name ?? "",
                        Code = connectingFlight.StartLocation?.Code ?? "",
                        CountryCode = connectingFlight.StartLocation?.CountryCode ?? "",
                        Country = connectingFlight.StartLocation?.Country ?? "",
                        City = connectingFlight.StartLocation?.City ?? "",
                        Locality = connectingFlight.StartLocation?.Locality.LocalityToData() ?? Locality.Local,
                        Type = connectingFlight.StartLocation?.Type.LocationTypeToData() ?? LocationType.Location,
                        Longitude = connectingFlight.StartLocation?.Longitude,
                        Latitude = connectingFlight.StartLocation?.Latitude
                    },
                    EndLocation = new MasterLocation
                    {
                        Id = connectingFlight.EndLocation?.Id ?? -1,
                        Name = connectingFlight.EndLocation?.Name ?? "",
                        Code = connectingFlight.EndLocation?.Code ?? "",
                        CountryCode = connectingFlight.EndLocation?.CountryCode ?? "",
                        Country = connectingFlight.EndLocation?.Country ?? "",
                        City = connectingFlight.EndLocation?.City ?? "",
                        Locality = connectingFlight.EndLocation?.Locality.LocalityToData() ?? Locality.Local,
                        Type = connectingFlight.EndLocation?.Type.LocationTypeToData() ?? LocationType.Location,
                        Longitude = connectingFlight.EndLocation?.Longitude,
                        Latitude = connectingFlight.EndLocation?.Latitude
                    },
                    Aircraft = new Aircraft
                    {
                        Type = connectingFlight.Aircraft?.Type ?? "",
                        Name = connectingFlight.Aircraft?.Name ?? ""
                    },
                    Carrier = new Vendor
                    {
                        CompanyId = connectingFlight.Carrier?.CompanyId ?? -1,
                        Code = connectingFlight.Carrier?.Code ?? "",
                        Name = connectingFlight.Carrier?.Name ?? "",
                        Logo = TravelServiceConstants.AirTaleLogoUrl(connectingFlight.Carrier?.Code)
                    },
                    Fare = new Platform.Models.DataModels.Travel.Cart.Air.Fare
                    {
                        Id = connectingFlight.Fare?.Id ?? -1,
                        FareNumber = connectingFlight.Fare?.FareNumber ?? "",
                        Type = connectingFlight.Fare?.Type.FareTypeToData() ?? FareType.Unknown,
                        Class = new Class
                        {
                            Code = connectingFlight.Fare?.Class?.Code ?? "",
                            Description = connectingFlight.Fare?.Class?.Description ?? "",
                            Cabin = new Cabin
                            {
                                Id = connectingFlight.Fare?.Class?.Cabin?.Id ?? -1,
                                Description = string.IsNullOrEmpty(connectingFlight.Fare?.Class?.Cabin?.Description)
                                    ? "-"
                                    : connectingFlight.Fare?.Class?.Cabin?.Description
                            },
                            BagAllowance = new Bag
                            {
                                CheckedInCount = connectingFlight.Fare?.Class?.BagAllowance?.CheckedInCount ?? 0,
                                CheckedInWeight = connectingFlight.Fare?.Class?.BagAllowance?.CheckedInWeight ?? 0,
                                HandBaggageCount = connectingFlight.Fare?.Class?.BagAllowance?.HandBaggageCount ?? 0,
                                HandBaggageWeight =
                                    connectingFlight.Fare?.Class?.BagAllowance?.HandBaggageWeight ?? 0,
                                SportingEquipmentCount =
                                    connectingFlight.Fare?.Class?.BagAllowance?.SportingEquipmentCount ?? 0,
                                SportingEquipmentWeight =
                                    connectingFlight.Fare?.Class?.BagAllowance?.SportingEquipmentWeight ?? 0
                            }
                        }
                    },
                    Schedule = new Schedule
                    {
                        StartDate = connectingFlight.Schedule?.StartDate,
                        EndDate = connectingFlight.Schedule?.EndDate,
                        Duration = connectingFlight.Schedule?.Duration
                    },
                    StageNumber = connectingFlight.StageNumber
                });
            }

            // Last() cannot find an empty list here, because the guard above ensures at least one
            // leg was added; the flag goes on the last leg in source order, not on the highest
            // stage number.
            connectingFlightsList.Last().IsLastConnectingFlight = true;

            return connectingFlightsList;
        }

        #region Hotel 

        /// <summary>
        /// Builds a hotel cart item. Rooms and a flattened guest list are derived from the same
        /// source rooms, and the item's start time is the hotel schedule's start date.
        /// </summary>
        private static HotelCartItem mapHotelItem(Services.Models.Cart.CartItemType.HotelCartItem item)
        {
            var newHotelCartItem = new HotelCartItem
            {
                Hotel = new Platform.Models.DataModels.Travel.Cart.Hotel.Hotel
                {
                    Id = item.Hotel?.Id ?? -1,
                    PropertyMappingId = item.Hotel?.PropertyMappingId ?? -1,
                    Name = string.IsNullOrEmpty(item.Hotel?.Name) ? "-" : item.Hotel?.Name,
                    Schedule = new Schedule
                    {
                        StartDate = item.Hotel?.Schedule?.StartDate,
                        EndDate = item.Hotel?.Schedule?.EndDate,
                        Duration = item.Hotel?.Schedule?.Duration
                    },
                    Description = item.Hotel?.Description ?? "",
                    Rooms = mapHotelRooms(item.Hotel?.Rooms)
                },
                CancellationPolicy = item.CancellationPolicy ?? "",
                BreakfastIncluded = item.BreakfastIncluded,
                LunchIncluded = item.LunchIncluded,
                DinnerIncluded = item.DinnerIncluded,
                BeginningDateTimeOfItem = item.Hotel?.Schedule?.StartDate,
                Guests = mapHotelGuests(item.Hotel?.Rooms)
            };

            mapTravelCartItem(newHotelCartItem, item); // Also copy MainCartItem Props

            return newHotelCartItem;
        }

        /// <summary>
        /// Each room gets its occupancy rate, totals, travellers and extras. A missing occupancy
        /// rate gives Id -1 and RequiresPrePayment false.
        /// </summary>
        private static ObservableCollection<Room> mapHotelRooms(List<Services.Models.Travel.Cart.Hotel.Room> hotelRooms)
        {
            var result = new ObservableCollection<Room>();

            if (hotelRooms == null)
                return result;


            foreach (var room in hotelRooms)
                result.Add(new Room
                {
                    Id = room.Id,
                    Description = room.Description ?? "",
                    OccupancyRate = new OccupancyRate
                    {
                        Id = room.OccupancyRate?.Id ?? -1,
                        RequiresPrePayment = room.OccupancyRate?.RequiresPrePayment ?? false
                    },
                    Total = new Total
                    {
                        TotalExcl = room.Total?.TotalExcl ?? 0m,
                        Tax = room.Total?.Tax ?? 0m,
                        TotalIncl = room.Total?.TotalIncl ?? 0m,
                        CurrencyCode = room.Total?.CurrencyCode
                    },
                    DiscountedTotal = new DiscountedTotal
                    {
                        TotalExcl = room.DiscountedTotal?.TotalExcl ?? 0m,
                        Tax = room.DiscountedTotal?.Tax ?? 0m,
                        TotalIncl = room.DiscountedTotal?.TotalIncl ?? 0m,
                        CurrencyCode = room.DiscountedTotal?.CurrencyCode,
                        Percent = room.DiscountedTotal?.Percent ?? 0m,
                        Saving = room.DiscountedTotal?.Saving ?? 0m
                    },
                    Travellers = mapTravellers(room.Travellers),
                    Extras = mapExtras(room.Extras)
                });


            return result;
        }

        /// <summary>
        /// Room extras map one to one, with flags and quantities copied unchanged and text
        /// defaulted to "".
        /// </summary>
        private static ObservableCollection<RoomExtra> mapExtras(List<Services.Models.Travel.Cart.Hotel.RoomExtra> roomExtras)
        {
            var result = new ObservableCollection<Platform.Models.DataModels.Travel.Cart.Hotel.RoomExtra>();
            if (roomExtras == null)
                return result;

            foreach (var extra in roomExtras)
                result.Add(new Platform.Models.DataModels.Travel.Cart.Hotel.RoomExtra
                {
                    Id = extra.Id,
                    ItemNumber = extra.ItemNumber,
                    Name = extra.Name ?? "",
                    Total = new Total
                    {
                        TotalExcl = extra.Total?.TotalExcl ?? 0m,
                        Tax = extra.Total?.Tax ?? 0m,
                        TotalIncl = extra.Total?.TotalIncl ?? 0m,
                        CurrencyCode = extra.Total?.CurrencyCode
                    },
                    IsOptional = extra.IsOptional,
                    PerTraveller = extra.PerTraveller,
                    PerDay = extra.PerDay,
                    PartNumber = extra.PartNumber ?? "",
                    SystemCode = extra.SystemCode ?? "",
                    Quantity = extra.Quantity
                });

            return result;
        }

        private static ObservableCollection<TravellerBase> mapHotelGuests(
            List<Services.Models.Travel.Cart.Hotel.Room> hotelRooms)
        {
            var result = new ObservableCollection<TravellerBase>();

            // Null rooms give no guests. The same traveller listed in two rooms appears twice,
            // since nothing removes duplicates.
            if (hotelRooms == null)
                return result;


            // Travellers of every room are added to the result, in room order.
            foreach (var room in hotelRooms)
                foreach (var traveller in mapTravellers(room.Travellers))
                    result.Add(traveller);


            return result;
        }

        #endregion

        #region Car

        /// <summary>
        /// Builds a car cart item, including both vendor logos, which are downloaded through
        /// attachmentServiceClient while the initializer runs, pick-up first and then drop-off.
        /// </summary>
        private static async Task<CarCartItem> mapCarItem(Services.Models.Cart.CartItemType.CarCartItem item,
            IAttachmentServiceClient attachmentServiceClient)
        {
            // Vendor address names become "-" when empty, but the other vendor address fields and
            // the delivery and collection addresses use "". A missing pick-up or drop-off date
            // falls back to the device's current local time.
            var newCarCartItem = new CarCartItem
            {
                Car = new Platform.Models.DataModels.Travel.Cart.Car.Car
                {
                    Description = item.Car?.Description ?? "",
                    PickUpVendor = new CarVendor
                    {
                        CompanyId = item.Car?.PickUpVendor?.CompanyId ?? -1,
                        Code = item.Car?.PickUpVendor?.Code ?? "",
                        Name = item.Car?.PickUpVendor?.Name ?? "",
                        BranchCode = item.Car?.PickUpVendor?.BranchCode ?? "",
                        EmailAddress = item.Car?.PickUpVendor?.EmailAddress ?? "",
                        EmergencyNumber1 = item.Car?.PickUpVendor?.EmergencyNumber1 ?? "",
                        EmergencyNumber2 = item.Car?.PickUpVendor?.EmergencyNumber2 ?? "",
                        LogoFile = await mapCarVendorLogo(item.Car?.PickUpVendor?.LogoAttachmentGuid,
                            attachmentServiceClient),
                        Address = new Address
                        {
                            Name = string.IsNullOrEmpty(item.Car?.PickUpVendor?.Address?.Name)
                                ? "-"
                                : item.Car?.PickUpVendor?.Address?.Name,
                            Address1 = item.Car?.PickUpVendor?.Address?.Address1 ?? "",
                            Address2 = item.Car?.PickUpVendor?.Address?.Address2 ?? "",
                            City = item.Car?.PickUpVendor?.Address?.City ?? "",
                            CountryCode = item.Car?.PickUpVendor?.Address?.CountryCode ?? "",
                            Country = item.Car?.PickUpVendor?.Address?.Country ?? "",
                            Latitude = item.Car?.PickUpVendor?.Address?.Latitude,
                            Longitude = item.Car?.PickUpVendor?.Address?.Longitude,
                            GooglePlaceId = item.Car?.PickUpVendor?.Address?.GooglePlaceId ?? ""
                        }
                    },
                    DeliveryAddress = new Address
                    {
                        Name = item.Car?.DeliveryAddress?.Name ?? "",
                        Address1 = item.Car?.DeliveryAddress?.Address1 ?? "",
                        Address2 = item.Car?.DeliveryAddress?.Address2 ?? "",
                        City = item.Car?.DeliveryAddress?.City ?? "",
                        CountryCode = item.Car?.DeliveryAddress?.CountryCode ?? "",
                        Country = item.Car?.DeliveryAddress?.Country ?? "",
                        Latitude = item.Car?.DeliveryAddress?.Latitude,
                        Longitude = item.Car?.DeliveryAddress?.Longitude,
                        GooglePlaceId = item.Car?.DeliveryAddress?.GooglePlaceId ?? ""
                    },
                    PickupDate = item.Car?.PickupDate ?? DateTime.Now,
                    DropOffVendor = new CarVendor
                    {
                        CompanyId = item.Car?.DropOffVendor?.CompanyId ?? -1,
                        Code = item.Car?.DropOffVendor?.Code ?? "",
                        Name = item.Car?.DropOffVendor?.Name ?? "",
                        BranchCode = item.Car?.DropOffVendor?.BranchCode ?? "",
                        EmailAddress = item.Car?.DropOffVendor?.EmailAddress ?? "",
                        EmergencyNumber1 = item.Car?.DropOffVendor?.EmergencyNumber1 ?? "",
                        EmergencyNumber2 = item.Car?.DropOffVendor?.EmergencyNumber2 ?? "",
                        LogoFile = await mapCarVendorLogo(item.Car?.DropOffVendor?.LogoAttachmentGuid,
                            attachmentServiceClient),
                        Address = new Address
                        {
                            Name = string.IsNullOrEmpty(item.Car?.DropOffVendor?.Address?.Name)
                                ? "-"
                                : item.Car?.DropOffVendor?.Address?.Name,
                            Address1 = item.Car?.DropOffVendor?.Address?.Address1 ?? "",
                            Address2 = item.Car?.DropOffVendor?.Address?.Address2 ?? "",
                            City = item.Car?.DropOffVendor?.Address?.City ?? "",
                            CountryCode = item.Car?.DropOffVendor?.Address?.CountryCode ?? "",
                            Country = item.Car?.DropOffVendor?.Address?.Country ?? "",
                            Latitude = item.Car?.DropOffVendor?.Address?.Latitude,
                            Longitude = item.Car?.DropOffVendor?.Address?.Longitude,
                            GooglePlaceId = item.Car?.DropOffVendor?.Address?.GooglePlaceId ?? ""
                        }
                    },
                    CollectionAddress = new Address
                    {
                        Name = item.Car?.CollectionAddress?.Name ?? "",
                        Address1 = item.Car?.CollectionAddress?.Address1 ?? "",
                        Address2 = item.Car?.CollectionAddress?.Address2 ?? "",
                        City = item.Car?.CollectionAddress?.City ?? "",
                        CountryCode = item.Car?.CollectionAddress?.CountryCode ?? "",
                        Country = item.Car?.CollectionAddress?.Country ?? "",
                        Latitude = item.Car?.CollectionAddress?.Latitude,
                        Longitude = item.Car?.CollectionAddress?.Longitude,
                        GooglePlaceId = item.Car?.CollectionAddress?.GooglePlaceId ?? ""
                    },
                    DropOffDate = item.Car?.DropOffDate ?? DateTime.Now,
                    CarType = string.IsNullOrEmpty(item.Car?.CarType) ? "-" : item.Car?.CarType,
                    CategoryType = new AcrissType
                    {
                        Code = item.Car?.CategoryType?.Code ?? "",
                        Description = item.Car?.CategoryType?.Description ?? ""
                    },
                    FuelAirConType = new AcrissType
                    {
                        Code = item.Car?.FuelAirConType?.Code ?? "",
                        Description = item.Car?.FuelAirConType?.Description ?? ""
                    },
                    TransmissionType = new AcrissType
                    {
                        Code = item.Car?.TransmissionType?.Code ?? "",
                        Description = item.Car?.TransmissionType?.Description ?? ""
                    },
                    BodyType = new AcrissType
                    {
                        Code = item.Car?.BodyType?.Code ?? "",
                        Description = item.Car?.BodyType?.Description ?? ""
                    },
                    Total = new Total
                    {
                        TotalExcl = item.Car?.Total?.TotalExcl ?? 0m,
                        Tax = item.Car?.Total?.Tax ?? 0m,
                        TotalIncl = item.Car?.Total?.TotalIncl ?? 0m,
                        CurrencyCode = item.Car?.Total?.CurrencyCode
                    },
                    DiscountedTotal = new DiscountedTotal
                    {
                        TotalExcl = item.Car?.DiscountedTotal?.TotalExcl ?? 0m,
                        Tax = item.Car?.DiscountedTotal?.Tax ?? 0m,
                        TotalIncl = item.Car?.DiscountedTotal?.TotalIncl ?? 0m,
                        CurrencyCode = item.Car?.DiscountedTotal?.CurrencyCode,
                        Percent = item.Car?.DiscountedTotal?.Percent ?? 0m,
                        Saving = item.Car?.DiscountedTotal?.Saving ?? 0m
                    },
                    Travellers = mapTravellers(item.Car?.Travellers),
                    Extras = mapCarExtras(item.Car?.Extras),
                    PayLaterAmount = item.Car?.PayLaterAmount ?? 0m
                }
            };

            // Start time is the nullable pick-up date, not the DateTime.Now fallback used in the
            // Car object, so a missing date leaves this null while the car shows the current time.
            newCarCartItem.BeginningDateTimeOfItem = item.Car?.PickupDate;

            // HasFileContent is true only for a non-empty logo, so an empty array from a missing
            // GUID or a failed download leaves it false.
            newCarCartItem.Car.PickUpVendor.HasFileContent = newCarCartItem.Car.PickUpVendor.LogoFile != null &&
                                                             newCarCartItem.Car.PickUpVendor.LogoFile.Length != 0;
            newCarCartItem.Car.DropOffVendor.HasFileContent = newCarCartItem.Car.DropOffVendor.LogoFile != null &&
                                                              newCarCartItem.Car.DropOffVendor.LogoFile.Length != 0;

            mapTravelCartItem(newCarCartItem, item); // Also copy MainCartItem Props

            return newCarCartItem;
        }

        /// <summary>
        /// Car extras map one to one, with amounts defaulting to zero and text to "".
        /// </summary>
        private static ObservableCollection<ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car.CarExtra>
            mapCarExtras(List<ValdaDor.Mobile.Services.Models.Travel.Cart.Car.CarExtra> carExtras)
        {
            var result = new ObservableCollection<ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car.CarExtra>();
            if (carExtras == null)
                return result;
            foreach (var extra in carExtras)
                result.Add(new ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car.CarExtra
                {
                    Id = extra.Id,
                    ItemNumber = extra.ItemNumber,
                    Description = extra.Description ?? "",
                    Total = new Total
                    {
                        TotalExcl = extra.Total?.TotalExcl ?? 0m,
                        Tax = extra.Total?.Tax ?? 0m,
                        TotalIncl = extra.Total?.TotalIncl ?? 0m,
                        CurrencyCode = extra.Total?.CurrencyCode
                    },
                    PerDay = extra.PerDay,
                    PartNumber = extra.PartNumber ?? "",
                    SystemCode = extra.SystemCode ?? "",
                    Quantity = extra.Quantity
                });

            return result;
        }

        #endregion

        #region TRANSFER

        /// <summary>
        /// Builds a transfer cart item. Every address text field falls back to "-" and coordinates
        /// fall back to 0.0. The DateTime pick-up and drop-off values are split into date text and
        /// time text.
        /// </summary>
        private static TransferCartItem mapTransferItem(Services.Models.Cart.CartItemType.TransferCartItem item)
        {
            // The date text uses the pattern dd-MM-yyyy, a two-digit day and month with a
            // four-digit year. The time text comes from ToShortTimeString and therefore follows
            // the current culture. DateTime.MinValue counts as unset and becomes "-" for both.
            var newTransferItem = new TransferCartItem
            {
                MeetingPlace = string.IsNullOrEmpty(item.MeetingPlace) ? "-" : item.MeetingPlace,
                InboundFlight = new InboundFlight
                {
                    FlightNumber = item.InboundFlight?.FlightNumber ?? "",
                    VendorCode = item.InboundFlight?.VendorCode ?? "",
                    VendorName = item.InboundFlight?.VendorName ?? ""
                },
                PickUpLocation = new Address
                {
                    Name = string.IsNullOrEmpty(item.PickUpLocation?.Name) ? "-" : item.PickUpLocation?.Name,
                    Address1 = string.IsNullOrEmpty(item.PickUpLocation?.Address1) ? "-" : item.PickUpLocation?.Address1,
                    Address2 = string.IsNullOrEmpty(item.PickUpLocation?.Address2) ? "-" : item.PickUpLocation?.Address2,
                    City = string.IsNullOrEmpty(item.PickUpLocation?.City) ? "-" : item.PickUpLocation?.City,
                    CountryCode = string.IsNullOrEmpty(item.PickUpLocation?.CountryCode)
                        ? "-"
                        : item.PickUpLocation?.CountryCode,
                    Country = string.IsNullOrEmpty(item.PickUpLocation?.Country) ? "-" : item.PickUpLocation?.Country,
                    Latitude = item.PickUpLocation?.Latitude ?? 0.0,
                    Longitude = item.PickUpLocation?.Longitude ?? 0.0,
                    GooglePlaceId = string.IsNullOrEmpty(item.PickUpLocation?.GooglePlaceId)
                        ? "-"
                        : item.PickUpLocation?.GooglePlaceId
                },
                DropOffLocation = new Address
                {
                    Name = string.IsNullOrEmpty(item.DropOffLocation?.Name) ? "-" : item.DropOffLocation?.Name,
                    Address1 = string.IsNullOrEmpty(item.DropOffLocation?.Address1)
                        ? "-"
                        : item.DropOffLocation?.Address1,
                    Address2 = string.IsNullOrEmpty(item.DropOffLocation?.Address2)
                        ? "-"
                        : item.DropOffLocation?.Address2,
                    City = string.IsNullOrEmpty(item.DropOffLocation?.City) ? "-" : item.DropOffLocation?.City,
                    CountryCode = string.IsNullOrEmpty(item.DropOffLocation?.CountryCode)
                        ? "-"
                        : item.DropOffLocation?.CountryCode,
                    Country = string.IsNullOrEmpty(item.DropOffLocation?.Country) ? "-" : item.DropOffLocation?.Country,
                    Latitude = item.DropOffLocation?.Latitude ?? 0.0,
                    Longitude = item.DropOffLocation?.Longitude ?? 0.0,
                    GooglePlaceId = string.IsNullOrEmpty(item.DropOffLocation?.GooglePlaceId)
                        ? "-"
                        : item.DropOffLocation?.GooglePlaceId
                },
                PickUpDate = item.PickUpDate != DateTime.MinValue ? item.PickUpDate.Date.ToString("dd-MM-yyyy") : "-",
                PickUpTime = item.PickUpDate != DateTime.MinValue ? item.PickUpDate.ToShortTimeString() : "-",
                DropOffDate = item.DropOffDate != DateTime.MinValue ? item.DropOffDate.Date.ToString("dd-MM-yyyy") : "-",
                DropOffTime = item.DropOffDate != DateTime.MinValue ? item.DropOffDate.ToShortTimeString() : "-",
                Total = new Total
                {
                    TotalExcl = item.Total?.TotalExcl ?? 0m,
                    Tax = item.Total?.Tax ?? 0m,
                    TotalIncl = item.Total?.TotalIncl ?? 0m,
                    CurrencyCode = item.Total?.CurrencyCode
                },
                DiscountedTotal = new DiscountedTotal
                {
                    TotalExcl = item.DiscountedTotal?.TotalExcl ?? 0m,
                    Tax = item.DiscountedTotal?.Tax ?? 0m,
                    TotalIncl = item.DiscountedTotal?.TotalIncl ?? 0m,
                    CurrencyCode = item.DiscountedTotal?.CurrencyCode,
                    Percent = item.DiscountedTotal?.Percent ?? 0m,
                    Saving = item.DiscountedTotal?.Saving ?? 0m
                },
                Travellers = mapTravellers(item.Travellers)
            };

            // Unlike the text fields, the start time is copied raw, so an unset pick-up date
            // leaves DateTime.MinValue here.
            newTransferItem.BeginningDateTimeOfItem = item.PickUpDate;

            mapTravelCartItem(newTransferItem, item); // Also copy MainCartItem Props

            return newTransferItem;
        }

        #endregion

        /// <summary>
        /// Maps cost centre allocations for carts and items. Null entries inside the list are still
        /// added, with every field defaulted: empty text, -1 ids and zero amounts or percentages.
        /// </summary>
        private static ObservableCollection<CostCenterAllocation> getDefaultAllocationSplits(
            List<Services.Models.Shared.CostCenterAllocation> costCenterAllocations)
        {
            var result = new ObservableCollection<CostCenterAllocation>();
            if (costCenterAllocations == null)
                return result;

            foreach (var allocation in costCenterAllocations)
                result.Add(new CostCenterAllocation
                {
                    Name = allocation?.Name ?? "",
                    Code = allocation?.Code ?? "",
                    Note = allocation?.Note ?? "",
                    Id = allocation?.Id ?? -1,
                    CartId = allocation?.CartId ?? -1,
                    ItemNumber = allocation?.ItemNumber ?? -1,
                    Amount = allocation?.Amount ?? 0m,
                    Percentage = allocation?.Percentage ?? 0m
                });

            return result;
        }

        /// <summary>
        /// Maps attachment metadata without downloading anything. The file type is worked out from
        /// the extension, the size is not set, and the given cart id and GUID, which may be null,
        /// are stamped on each entry.
        /// </summary>
        private static List<AttachmentTravel> getAttachmentList(int? cartId, Guid? cartGuid,
            List<FileTravelAttachmentDetail> attachmentList)
        {
            var mappedAttachment = new List<AttachmentTravel>();
            if (attachmentList == null) return mappedAttachment;

            mappedAttachment.AddRange(attachmentList.Select(attachment => new AttachmentTravel
            {
                CartId = cartId,
                CartGuid = cartGuid,
                Id = attachment.Id,
                Guid = attachment.Guid,
                TypeId = attachment.TypeId ?? 0,
                Type = attachment.TypeId?.ToEnum<AttachmentType>() ?? AttachmentType.Unknown,
                Name = attachment.FileName ?? "",
                Extension = attachment.FileExt ?? "",
                MimeType = attachment.MimeType ?? "",
                FileType = AttachmentFileTypeHelper.GetFileTypeFromExtension(attachment.FileExt ?? ""),
                ItemNumber = attachment.ItemNumber,
                Sector = new Sector
                {
                    Type = attachment.Sector?.Type.SectorTypeToService() ?? SectorType.All,
                    Id = attachment.Sector?.Id ?? -1,
                    Name = attachment.Sector?.Description ?? ""
                },
                CanDelete = attachment.CanDelete,
                CategoryType = attachment.CategoryType.TravelAttachmentCategoryFromService()
            }));

            return mappedAttachment;
        }

        /// <summary>
        /// Comment text fields are copied without defaults and can be null; only the nested
        /// attachment falls back to -1, a new GUID, empty text and size 0.
        /// </summary>
        private static ObservableCollection<Platform.Models.DataModels.Comments.Comment> getCommentsList(
            List<Services.Models.Comments.Comment> commentsList)
        {
            var mappedComments = new ObservableCollection<Platform.Models.DataModels.Comments.Comment>();
            if (commentsList == null) return mappedComments;

            foreach (var comment in commentsList)
                mappedComments.Add(new Platform.Models.DataModels.Comments.Comment
                {
                    Name = comment.Name,
                    Type = comment.Type.CommentTypeFromService(),
                    Code = comment.Code,
                    CodeId = comment.CodeId,
                    Value = comment.Value,
                    Attachment = new Attachment
                    {
                        Id = comment.Attachment?.Id ?? -1,
                        Guid = comment.Attachment?.Guid ?? Guid.NewGuid(),
                        TypeId = comment.Attachment?.TypeId ?? 0,
                        Type = comment.Attachment?.TypeId?.ToEnum<AttachmentType>() ?? AttachmentType.Unknown,
                        Name = comment.Attachment?.FileName ?? "",
                        Extension = comment.Attachment?.FileExt ?? "",
                        MimeType = comment.Attachment?.MimeType ?? "",
                        Size = comment.Attachment?.FileBytes?.Length ?? 0
                    }
                });

            return mappedComments;
        }

        /// <summary>
        /// Cart travellers map one to one; text fields default to "", and the age category is
        /// converted by TravellerAgeTypeToData.
        /// </summary>
        private static List<Platform.Models.DataModels.Travel.Shared.Traveller> getTravellerList(
            List<Services.Models.Shared.Traveller> travellers)
        {
            var mappedList = new List<Platform.Models.DataModels.Travel.Shared.Traveller>();

            if (travellers == null)
                return mappedList;

            mappedList.AddRange(travellers.Select(traveller => new
                Platform.Models.DataModels.Travel.Shared.Traveller
                {
                    Id = traveller.Id,
                    FirstName = traveller.FirstName ?? "",
                    LastName = traveller.LastName ?? "",
                    AgeCategory = traveller.AgeCategory.TravellerAgeTypeToData(),
                    EmailAddress = traveller.EmailAddress ?? "",
                    IsGuest = traveller.IsGuest,
                    Guid = traveller.Guid,
                    EmployeeNumber = traveller.EmployeeNumber ?? "",
                    MobileNumber = traveller.MobileNumber ?? "",
                    JobTitle = traveller.JobTitle ?? ""
                }));

            return mappedList;
        }

        /// <summary>
        /// Approval flows keep Id unchanged and replace a null Value with ""; a null list gives an
        /// empty list.
        /// </summary>
        private static List<Platform.Models.DataModels.Approvals.Flow.FlowType> getApprovalFlowList(
            List<Services.Models.Approval.Flow.FlowType> approvalFlowTypeList)
        {
            var mappedList = new List<Platform.Models.DataModels.Approvals.Flow.FlowType>();

            if (approvalFlowTypeList == null)
                return mappedList;

            mappedList.AddRange(approvalFlowTypeList.Select(approvalFlowType =>
                new Platform.Models.DataModels.Approvals.Flow.FlowType
                {
                    Value = approvalFlowType.Value ?? "",
                    Id = approvalFlowType.Id
                }));

            return mappedList;
        }

        /// <summary>
        /// Downloads a car vendor logo and returns its bytes. Every path returns a non-null array,
        /// which callers depend on when they read Length.
        /// </summary>
        private static async Task<byte[]> mapCarVendorLogo(string logoAttachmentGuid,
            IAttachmentServiceClient attachmentServiceClient)
        {
            try
            {
                // Null, empty text and the all-zero GUID text return an empty array without
                // calling the service.
                if (logoAttachmentGuid is null or "" or "00000000-0000-0000-0000-000000000000")
                    return Array.Empty<byte>();

                // Guid.Parse throws for text that is not a GUID, and the download call may throw;
                // the catch below turns either into an empty array, so a bad logo never stops the
                // cart mapping.
                var response = await attachmentServiceClient.DownloadFile(Guid.Parse(logoAttachmentGuid));
                // A null response, null bytes or a zero-length array all fall through to the empty
                // result below.
                if (response != null && response.FileBytes is { Length: not 0 })
                    return response.FileBytes;
            }
            catch (Exception)
            {
                return Array.Empty<byte>(); // There is no logo to correctly add to the detail item
            }

            return Array.Empty<byte>(); // There is no logo to correctly add to the detail item
        }

        #endregion
    }
}
