/*
 * Builds the service-side TravelCart used for booking from the checkout context, the logged-in
 * user and the trip's attachments. GetTravelCart is the only public entry point: it copies the
 * user, business unit, comments, approval flows and settlement card onto a new cart, then calls
 * mapTravelCartItems to turn each selected air ticket into AirCartItem entries through
 * mapSingleFlight or mapMultiFlight. Every item gets the same cost center allocation list, built
 * once up front, and re-reads the attachment files through the injected IFileManager. Traveller
 * fares go only on the item for the fare's first flight. Once the items exist, the cart total is
 * summed from them with calculateLineTotal and split into tax parts by setTotalValues.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using ValdaDor.Mobile.Services.Models.Approval.Flow;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.Models.Payment;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Booking;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Car;
using ValdaDor.Mobile.Services.Models.Travel.Cart.Hotel;
using ValdaDor.Mobile.Services.Models.Travel.Shared;
using Booking = ValdaDor.Mobile.Services.Models.Travel.Booking;
using CDM = ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using Comment = ValdaDor.Mobile.Services.Models.Comments.Comment;
using ConnectingFlight = ValdaDor.Mobile.Services.Models.Travel.Cart.Air.ConnectingFlight;
using CostCenterAllocation = ValdaDor.Mobile.Services.Models.Shared.CostCenterAllocation;
using MasterLocation = ValdaDor.Mobile.Services.Models.Master.MasterLocation;
using SectorType = ValdaDor.Mobile.Services.Models.Enums.SectorType;
using SettlementCard = ValdaDor.Mobile.Services.Models.Payment.SettlementCard;
using TDM = ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using Travel = ValdaDor.Mobile.Services.Models.Travel;
using TravellerFare = ValdaDor.Mobile.Services.Models.Travel.Cart.Air.TravellerFare;
using FlowType = ValdaDor.Mobile.Services.Models.Approval.Flow.FlowType;

namespace ValdaDor.Mobile.Repository.Factories
{
    /// <summary>
    /// Stateless apart from the injected file manager, so one instance can build any number of
    /// carts; each call to GetTravelCart returns a new TravelCart with no link to earlier calls.
    /// </summary>
    public class TravelCartFactory
    {
        /// <summary>
        /// Used only by mapAttachments, to read each attachment's file from its local path into a
        /// byte array.
        /// </summary>
        private readonly IFileManager _fileManager;
        
        /// <summary>
        /// The file manager is stored without a null check; a null here only surfaces later, when a
        /// cart with attachments is built.
        /// </summary>
        public TravelCartFactory(IFileManager fileManager)
        {
            _fileManager = fileManager;
        }
        
        /// <summary>
        /// GetCart
        /// </summary>
        /// <param name="currentUser">User instance</param>
        /// <param name="context">Checkout travel context</param>
        /// <returns></returns>
        public TravelCart GetTravelCart(CurrentLoggedInUser currentUser,
            CheckoutTravelContext context,
            ObservableCollection<AttachmentTravel> attachments)
        {
            // A missing settlement card is replaced by an empty one, so the PaymentDetails copy
            // below always has a source object and never has to handle null.
            var settlementCard = context.SettlementCard.Value ?? new TDM.SettlementCard();
            // Without cost centers there is nothing to allocate against, so an empty cart comes
            // back and no items are mapped or files read.
            if (context.CostCenters.Value == null) return new TravelCart();

            // This list instance becomes DefaultAllocationSplit and is also handed to every cart
            // item, so changing it on one item changes it on all of them and on the cart.
            var allocations = mapCostCenterAllocations(context.CostCenters.Value);
            // Checked after the allocations are mapped, so a null user still costs that mapping
            // but still ends with an empty default cart.
            if (currentUser == null)
            {
                return new TravelCart();
            }

            // The cart is new and unsaved, so Id is -1 and Guid is empty. Status is Open, and the
            // user contact fields are blank strings rather than null.
            var travelCart = new TravelCart
            {
                Id = -1,
                Guid = Guid.Empty,
                Currency = context.TravelSession?.CurrencyCode,
                //Set to Air as default, as it won't matter..?,
                Locality = TravelEnumConversion.LocalityToService(
                    Platform.Models.Enums.Locality.Local),
                Name = context.TripName.Value,
                Reference = "",
                ReasonForTravel = mapComment(context.ReasonForTravel),
                User = new UserExtraDetail
                {
                    Id = currentUser.User.Id,
                    Guid = currentUser.User.UserGuid,
                    Name = currentUser.User.FullName,
                    EmailAddress = "",
                    EmployeeNumber = "",
                    JobTitle = "",
                    MobileNumber = "",
                },
                Status = new Status<CartStatusType>
                {
                    Type = CartStatusType.Open,
                    Description = "Open"
                },
                BusinessUnit = new BusinessUnit
                {
                    Id = context.BusinessUnit.Value?.Id ?? -1,
                    Guid = context.BusinessUnit.Value?.Guid ?? Guid.NewGuid(),
                    Name = context.BusinessUnit.Value?.Name
                },
                DateCreated = DateTime.Now,
                LastModified = DateTime.Now,
                SubmittedBy = currentUser.User.FullName,
                DefaultAllocationSplit = allocations,
                Items = mapTravelCartItems(context, allocations, attachments),
                Permissions = null,
                Comments = context.AdditionalComments.Select(x => mapComment(x)).Where(x => x != null).ToList(),
                BookingSettings = new TravelBookingOptions
                {
                    TestBooking = context.IsTestBooking.Value,
                    ValidateOnly = false,  
                    ApprovalComments = context.NotesToApprover?.Value?.Value ?? "",
                    ApprovalFlows = context.ApprovalComments.Where(x =>
                        {
                            // Only mandatory approval flows with a chosen approver are sent. Each
                            // becomes a FlowType whose Value is the approver's numeric Id written
                            // as a string, for example a SelectedUser.Id of 42 gives "42".
                            var f = x.Value;
                            return f != null && f.IsMandatory && f.SelectedUser != null;
                        })
                        .Select(x => new FlowType
                        {
                            Id = x.Value.Id,
                            Value = x.Value.SelectedUser.Id.ToString()
                        }).ToList()
                },
                PaymentDetails = new PaymentDetails
                {
                    CorporateSettlementCard = new SettlementCard
                    {
                        Guid = settlementCard.Guid,
                        Active = settlementCard.Active,
                        CardEdited = settlementCard.CardEdited,
                        CardHolder = settlementCard.CardHolder,
                        CompanyGuid = settlementCard.CompanyGuid,
                        UserId = settlementCard.UserId,
                        CardInPocket = settlementCard.CardInPocket,
                        AppliesToSessionGuid = settlementCard.AppliesToSessionGuid,
                        NoCompanyCard = settlementCard.NoCompanyCard,
                        CardNumber = settlementCard.CardNumber,
                        Description = settlementCard.Description,
                        ExpiryMonth = settlementCard.ExpiryMonth,
                        ExpiryYear = settlementCard.ExpiryYear,
                    }
                }
            };
            
            //Override the currency method to display the session's currency
            if(context.TravelSession?.CurrencyCode != null)
                travelCart.Total = setTotalValues(travelCart.Items.Sum(calculateLineTotal), context.TravelSession.TaxRate, context.TravelSession.CurrencyCode);
            
            // PaymentDetails is built above with only a CorporateSettlementCard, so the card
            // amount is set only when PaymentDetails itself supplies a FormsOfPayment card. If no
            // currency code was present, Total stays unset and the amount falls back to 0.
            if (travelCart.PaymentDetails?.FormsOfPayment?.Card != null)
            {
                travelCart.PaymentDetails.FormsOfPayment.Card.Amount = travelCart.Total?.TotalIncl ?? 0;
            }
                
            return travelCart;
        }

        /// <summary>
        /// Gives one item's tax-inclusive price, which GetTravelCart sums over all items. Null
        /// collections count as 0, and null TotalIncl values are skipped by the nullable Sum. For
        /// an air item with two traveller fares of 500 and 300, each with one ancillary of 20, the
        /// result is 500 + 300 + 20 + 20 = 840. Item types the switch does not list count as 0.
        /// </summary>
        private decimal calculateLineTotal(TravelCartItem cartItem)
        {
            // Air items from mapSingleFlight and mapMultiFlight carry traveller fares only on the
            // fare's first flight, so a shared fare is not counted once per stage.
            return cartItem switch
            {
                AirCartItem air => (air.Flight?.TravellerFares?.Sum(t => t.Total?.TotalIncl) ?? 0) + 
                                   (air.Flight?.TravellerFares?.Sum(r => r.Ancillaries?.Sum(e => e.Total?.TotalIncl) ?? 0) ?? 0),
                CarCartItem car => (car.Car?.Total?.TotalIncl ?? 0) + (car.Car?.Extras?.Sum(e => e.Total?.TotalIncl) ?? 0),
                HotelCartItem hotel => (hotel.Hotel?.Rooms?.Sum(r => r.Total?.TotalIncl) ?? 0) + 
                                       (hotel.Hotel?.Rooms?.Sum(r =>
                                           r.Extras?.Sum(e => e.Total?.TotalIncl) ?? 0) ?? 0),
                TransferCartItem transfer => transfer.Total?.TotalIncl ?? 0,
                _ => 0
            };
        }
        
        /// <summary>
        /// taxRate is a percentage and the total is treated as tax-inclusive. With total 115 and
        /// taxRate 15, TotalExcl is 115 / 1.15 = 100 and Tax is 115 - 100 = 15. With taxRate 0,
        /// TotalExcl equals the total and Tax is 0.
        /// </summary>
        private Total setTotalValues(decimal total, decimal taxRate, string currencyCode)
        {
            return new Total
            {
                TotalIncl = total,
                TotalExcl = total / (1 + taxRate / 100),
                Tax = total - total / (1 + taxRate / 100),
                CurrencyCode = currencyCode
            };
        }

        /// <summary>
        /// Only air search options with a selected ticket produce items, and only the ticket's
        /// first fare is used; every other search option kind is skipped. The items come out in
        /// search option order, and within a fare in flight order or stage order.
        /// </summary>
        private List<TravelCartItem> mapTravelCartItems(CheckoutTravelContext context, List<CostCenterAllocation> costCenterAllocations,
            ObservableCollection<AttachmentTravel> attachments)
        {
            var cartItems = new List<TravelCartItem>();

            // SearchOptions.Value is enumerated directly, so it must be non-null by the time
            // GetTravelCart reaches this point.
            foreach (var searchOption in context.SearchOptions.Value)
            {
                switch (searchOption)
                {
                    // The property pattern matches only air options whose SelectedTicket is
                    // non-null, so the code inside can dereference it without a check.
                    case IAirSearchOption {SelectedTicket: { }} airItem:
                        //For multi-stage flights, go through each flight
                        var fareOption = airItem.SelectedTicket.Fares.FirstOrDefault();

                        // A ticket with no fares adds nothing, and the loop moves on to the next
                        // search option.
                        if (fareOption == null)
                        {
                            continue;
                        }

                        // When no flight has a parent, each flight is its own leg and gets its own
                        // cart item. An empty Flights list also passes All, and then adds nothing.
                        if (fareOption.Flights.All(x => x.ParentFlight == null))
                        {
                            // For example, a two-flight return fare with no parent links gives two
                            // AirCartItems. Only the first of them gets the traveller fares.
                            foreach (var flight in fareOption.Flights)
                            {
                                cartItems.Add(mapSingleFlight(flight, fareOption, airItem, costCenterAllocations,
                                    attachments));
                            }
                        }
                        else if (fareOption.Flights.Count >= 1)
                        {
                            // The fare's traveller fares price the whole fare, so only the first
                            // stage item carries them and calculateLineTotal counts them once.
                            cartItems.AddRange(fareOption.Flights.GroupBy(x => x.StageNumber)
                                .Select(groupedFlights => mapMultiFlight(groupedFlights.ToList(), fareOption, airItem,
                                    costCenterAllocations, attachments)).ToList());
                        }

                        // Ends the air case; the outer foreach continues with the next search
                        // option.
                        break;
                    // Search options that are not air options, or air options without a selected
                    // ticket, add no cart item.
                    default:
                        break;
                }
            }

            // May be empty when no search option matched, in which case the cart total computed
            // later is 0.
            return cartItems;
        }
        
       
        /// <summary>
        /// Maps one flight with no parent into a standalone AirCartItem with no connecting flights.
        /// Start, end, carrier, class and schedule come directly from that flight, and the fare Id
        /// comes from fareOption.
        /// </summary>
        private AirCartItem mapSingleFlight(Flight availableFlight, Fare fareOption,
            IAirSearchOption airItem, List<CostCenterAllocation> costCenterAllocations,
            ObservableCollection<AttachmentTravel> attachments)
        {
            //Now to construct the cart with the cost center allocations
            var airCart = new AirCartItem
            {
                CostCenterAllocations = costCenterAllocations,
                Attachments = mapAttachments(attachments),
                Quantity = 1,
                Sector = new Sector
                {
                    Type = SectorType.Air,
                    Description = "Air"
                },
                Status = new Status<CartItemStatusType>
                {
                    Type = CartItemStatusType.ItemCreated,
                    Description = "Item Created"
                },
                SegmentGuid = airItem.SegmentGuid,
                Comments = new(),
                Locality = airItem.SelectedTicket != null
                    ? TravelEnumConversion.LocalityToService(airItem.SelectedTicket.Locality)
                    : default,
                System = new TravelSystem()
                {
                    Id = airItem.SelectedTicket?.System.Id ?? -1, Name = airItem.SelectedTicket?.System.Name
                },
                Flight = new Travel.Cart.Air.Flight
                {
                    Id = availableFlight.Id,
                    StartLocation = new()
                    {
                        Code = availableFlight.StartLocation.Code,
                        CountryCode = availableFlight.StartLocation.CountryCode
                    },
                    EndLocation = new()
                    {
                        Code = availableFlight.EndLocation.Code,
                        CountryCode = availableFlight.EndLocation.CountryCode
                    },
                    StageNumber = availableFlight.StageNumber,
                    Route = availableFlight.Route,
                    Carrier = new()
                    {
                        Code = availableFlight.Carrier.Code,
                        Name = availableFlight.Carrier.Name,
                        CompanyId = availableFlight.Carrier.CompanyId
                    },
                    FullFlightNumber = availableFlight.FullFlightNumber,
                    Fare = new Travel.Cart.Air.Fare
                    {
                        Id = fareOption.Id,
                        Class = new()
                        {
                            Code = availableFlight.Class?.Code, FareBasisCode = availableFlight.Class?.FareBasisCode
                        }
                    },
                    Schedule = new()
                    {
                        StartDate = availableFlight.Schedule.StartDate,
                        EndDate = availableFlight.Schedule.EndDate,
                        Duration = availableFlight.Schedule.Duration
                    },
                    TravellerFares = availableFlight == fareOption.Flights.First() ? mapTravellerFares(fareOption) : new(),
                    ConnectingFlights = new()
                },
                MissedSavingsReason = mapComment(airItem.MissedSavings),
                PolicyBreachReason = mapComment(airItem.PolicyBreach),
            };
            
            // Each call builds its own attachment list, so attachment files are read again for
            // every cart item.
            return airCart;
        }
        
        /// <summary>
        /// Maps a multi-stage flight into an AirCartItem
        /// </summary>
        /// <param name="flights">The list of filtered flights</param>
        /// <param name="fareOption">The selected fare</param>
        /// <param name="airItem">The parent air item</param>
        /// <param name="costCenterAllocations">The cost center allocations</param>
        /// <returns></returns>
        private AirCartItem mapMultiFlight(List<Flight> flights, Fare fareOption,
            IAirSearchOption airItem, List<CostCenterAllocation> costCenterAllocations,
            ObservableCollection<AttachmentTravel> attachments)
        {
            // GroupBy never yields an empty group, so First always finds a flight here. Location,
            // carrier, class and schedule on the item come from this first flight of the stage.
            var firstFlight = flights.First();

            // The item's Flight Id is the parent flight's Id when one exists. Every flight in the
            // stage, the first one included, is also listed in ConnectingFlights, and each listed
            // flight keeps its own class codes and the shared fare Id.
            var airCart = new AirCartItem
            {
                CostCenterAllocations = costCenterAllocations,
                Attachments = mapAttachments(attachments),
                Quantity = 1,
                Sector = new Sector
                {
                    Type = SectorType.Air,
                    Description = "Air"
                },
                Status = new Status<CartItemStatusType>
                {
                    Type = CartItemStatusType.ItemCreated,
                    Description = "Item Created"
                },
                SegmentGuid = airItem.SegmentGuid,
                Comments = new(),
                Locality = airItem.SelectedTicket != null
                    ? TravelEnumConversion.LocalityToService(airItem.SelectedTicket.Locality)
                    : default,
                System = new TravelSystem()
                {
                    Id = airItem.SelectedTicket?.System.Id ?? -1, Name = airItem.SelectedTicket?.System.Name
                },
                Flight = new Travel.Cart.Air.Flight
                {
                    Id = firstFlight.ParentFlight?.Id ?? firstFlight.Id,
                    StartLocation = new()
                    {
                        Code = firstFlight.StartLocation.Code, CountryCode = firstFlight.StartLocation.CountryCode
                    },
                    EndLocation = new()
                    {
                        Code = firstFlight.EndLocation.Code, CountryCode = firstFlight.EndLocation.CountryCode
                    },
                    StageNumber = firstFlight.StageNumber,
                    Route = firstFlight.Route,
                    Carrier = new()
                    {
                        Code = firstFlight.Carrier.Code,
                        Name = firstFlight.Carrier.Name,
                        CompanyId = firstFlight.Carrier.CompanyId
                    },
                    FullFlightNumber = firstFlight.FullFlightNumber,
                    Fare = new Travel.Cart.Air.Fare
                    {
                        Id = fareOption.Id,
                        Class = new()
                        {
                            Code = firstFlight.Class?.Code, FareBasisCode = firstFlight.Class?.FareBasisCode
                        }
                    },
                    Schedule = new()
                    {
                        StartDate = firstFlight.Schedule.StartDate,
                        EndDate = firstFlight.Schedule.EndDate,
                        Duration = firstFlight.Schedule.Duration
                    },
                    TravellerFares = firstFlight == fareOption.Flights.First() ? mapTravellerFares(fareOption) : new(),
                    ConnectingFlights = flights.Select(x =>
                        new ConnectingFlight
                        {
                            Id = x.Id,
                            StartLocation = new MasterLocation
                                {Code = x.StartLocation.Code, CountryCode = x.StartLocation.CountryCode},
                            EndLocation = new MasterLocation
                                {Code = x.EndLocation.Code, CountryCode = x.EndLocation.CountryCode},
                            Route = x.Route,
                            StageNumber = x.StageNumber,
                            Schedule = new()
                            {
                                StartDate = x.Schedule.StartDate,
                                EndDate = x.Schedule.EndDate,
                                Duration = x.Schedule.Duration
                            },
                            Carrier = new()
                            {
                                Code = x.Carrier.Code,
                                Name = x.Carrier.Name,
                                CompanyId = x.Carrier.CompanyId
                            },
                            FullFlightNumber = x.FullFlightNumber,
                            Fare = new Travel.Cart.Air.Fare
                            {
                                Id = fareOption.Id,
                                Class = new()
                                {
                                    Code = x.Class?.Code,
                                    FareBasisCode = x.Class?.FareBasisCode
                                }
                            }
                        }).ToList()
                },
                MissedSavingsReason = mapComment(airItem.MissedSavings),
                PolicyBreachReason = mapComment(airItem.PolicyBreach),
            };
            
            // The traveller fares are set only when this stage's first flight is also the fare's
            // first flight, so later stages carry an empty list.
            return airCart;
        }
        
        /// <summary>
        /// Maps a single comment instance to comment type
        /// </summary>
        /// <param name="comment">Validation comment</param>
        /// <returns></returns>
        private Comment mapComment(TravelCommentValidatableObject comment)
        {
            // A comment with no code or a CodeId of zero or less counts as not given, and null is
            // returned. A null comment or Value also ends here, because the null Code makes
            // IsNullOrEmpty true. GetTravelCart filters these nulls out of the additional
            // comments.
            if (string.IsNullOrEmpty(comment?.Value?.Code) || comment?.Value?.CodeId <= 0)
            {
                return null;
            }

            // Value falls back to Number, written in the invariant culture, when the text value is
            // empty. For example, a Number of 12.5 is sent as "12.5" whatever the device locale.
            return comment?.Value == null
                ? null
                : new Comment
                {
                    Name = comment.Value.Name,
                    Code = comment.Value.Code,
                    Type = Cart.CommentTypeToService(comment.Value.Type),
                    Value = string.IsNullOrEmpty(comment.Value.Value)
                        ? comment.Value.Number.ToString(CultureInfo.InvariantCulture)
                        : comment.Value.Value,
                    CodeId = comment.Value.CodeId,
                    Attachment = null
                };
        }
        
        /// <summary>
        /// Maps the non-local attachments into service attachment details
        /// </summary>
        /// <param name="attachments">The attachments of the trip</param>
        /// <returns></returns>
        private List<FileTravelAttachmentDetail> mapAttachments(ObservableCollection<AttachmentTravel> attachments)
        {
            // A new list is built on every call, so each cart item owns separate attachment
            // details even though they come from the same source collection.
            var list = new List<FileTravelAttachmentDetail>();
            // Attachments of AttachmentFileType.NotAttachment are left out; the rest are read from LocalPath and
            // their full bytes embedded. A null path is passed on as an empty string.
            foreach (var attachment in attachments.Where(x => x.FileType != Platform.Models.Enums.AttachmentFileType.NotAttachment))
            {
                // The stream returned for the path is handed straight to ReadStreamFully below to
                // fill FileBytes.
                var fileStream = _fileManager.ReadFileFromPath(attachment.LocalPath ?? "");
                // FileName comes from CleanName, and Id, Guid and TypeId are copied unchanged from
                // the trip attachment.
                var attch = new FileTravelAttachmentDetail
                {
                    Id = attachment.Id,
                    Guid = attachment.Guid,
                    FileBytes = _fileManager.ReadStreamFully(fileStream),
                    FileName = attachment.CleanName,
                    FileExt = attachment.Extension,
                    MimeType = attachment.MimeType,
                    TypeId = attachment.TypeId
                };
                
                list.Add(attch);
            }
            
            // Empty when the trip has no attachments, or only NotAttachment entries.
            return list;
        }
        
        /// <summary>
        /// Maps the defined cost center allocations, from the cart, into service allocations
        /// </summary>
        /// <param name="costCenterAllocations">The initial cost center allocations</param>
        /// <returns></returns>
        private List<CostCenterAllocation> mapCostCenterAllocations(IEnumerable<CDM.CostCenterAllocation> costCenterAllocations)
        {
            // A field-by-field copy from the platform model to the service model. Amount and
            // Percentage are passed on as given and are not checked against each other here.
            var newAllocations = costCenterAllocations.Select(x => new CostCenterAllocation
            {
                Id = x.Id,
                Code = x.Code,
                Name = x.Name,
                Note = x.Note,
                Amount = x.Amount,
                Percentage = x.Percentage,
                CartId = x.CartId,
                ItemNumber = x.ItemNumber
            }).ToList();
            
            // ToList makes the query run now, so the caller gets one concrete list that it shares
            // across the cart and all its items.
            return newAllocations;
        }

        /// <summary>
        /// Produces one TravellerFare per traveller on the fare, priced from that traveller's first
        /// cost breakdown. First throws if a traveller has no breakdowns.
        /// </summary>
        private List<TravellerFare> mapTravellerFares(Fare fare)
        {
            var fares = new List<TravellerFare>();
            foreach (var travellerFare in fare.TravellerFares)
            {
                // Any later cost breakdowns for the same traveller are ignored; only the first one
                // feeds Total, DiscountedTotal and DiscountKey.
                var fareCostBreakdown = travellerFare.FareCostBreakdowns.First();
                
                // Ancillaries start empty, so the ancillary part of calculateLineTotal adds 0 for
                // air items built here. DiscountedTotal stays null when the breakdown has no
                // discounted fare.
                fares.Add(new TravellerFare
                {
                    Id = travellerFare.Traveller.Id,
                    FirstName = travellerFare.Traveller.FirstName,
                    LastName = travellerFare.Traveller.LastName,
                    Total = new Total
                    {
                        TotalIncl = fareCostBreakdown.TotalFare.TotalIncl,
                        TotalExcl = fareCostBreakdown.TotalFare.TotalExcl,
                        Tax = fareCostBreakdown.TotalFare.Tax,
                        CurrencyCode = fareCostBreakdown.TotalFare.CurrencyCode
                    },
                    DiscountedTotal = fareCostBreakdown.DiscountedFare == null
                        ? null
                        : new DiscountedTotal
                        {
                            TotalIncl = fareCostBreakdown.DiscountedFare.TotalIncl,
                            TotalExcl = fareCostBreakdown.DiscountedFare.TotalExcl,
                            Tax = fareCostBreakdown.DiscountedFare.Tax,
                            CurrencyCode = fareCostBreakdown.DiscountedFare.CurrencyCode,
                        },
                    DiscountKey = fareCostBreakdown.Key,
                    Ancillaries = new List<Travel.Cart.Air.Ancillary>()
                });
            }
            
            // The list is in the same order as fare.TravellerFares and is empty when the fare has
            // no travellers.
            return fares;
        }
    }
}
