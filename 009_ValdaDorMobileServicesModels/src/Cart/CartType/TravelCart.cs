/*
 * Travel cart that adds to the base cart its lock state, comments, attachments, reason for travel,
 * payment details, permissions, TMC company, PCC, IATA number, last travel date, future-trip flag,
 * booking settings and travellers. The parameterless constructor leaves these added properties
 * unset, so the reference-type ones are null. The copying constructor builds a travel cart from
 * any base cart and fills them with defaults.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.Base;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Comments;
using ValdaDor.Mobile.Services.Models.Permissions;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Booking;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Cart.CartType
{
    public class TravelCart : Cart<TravelCartItem, FileTravelAttachmentDetail>
    {
        public TravelCart()
        {
        }

        /// <summary>
        /// Copies the base cart's properties by assignment. Reference values such as Items, User,
        /// Total and BusinessUnit are therefore shared with the source cart, not cloned, so
        /// changing one cart's Items list changes the other's.
        /// </summary>
        public TravelCart(Cart<TravelCartItem, FileTravelAttachmentDetail> cart)
        {
            Id = cart.Id;
            Guid = cart.Guid;
            Name = cart.Name;
            Reference = cart.Reference;
            Locality = cart.Locality;
            Currency = cart.Currency;
            Locality = cart.Locality;
            ApprovalGuid = cart.ApprovalGuid;
            Total = cart.Total;
            User = cart.User;
            BusinessUnit = cart.BusinessUnit;
            DefaultAllocationSplit = cart.DefaultAllocationSplit;
            SubmittedBy = cart.SubmittedBy;
            Items = cart.Items;
            Status = cart.Status;
            DateCreated = cart.DateCreated;
            LastModified = cart.LastModified;

            // Comments and Attachments start empty here rather than being copied from the source
            // cart.
            Comments = new List<Comment>();
            Attachments = new List<FileTravelAttachmentDetail>();

            //--- Custom items ---//
            IsLocked = false;
            ReasonForTravel = new Comment();
            PaymentDetails = new PaymentDetails();
            Permissions = new TravelPermissions();
            Tmc = new Shared.Company();
            Pcc = string.Empty;
            IataNumber = string.Empty;
            // Uses the local current time at construction. BookingSettings is not set in this
            // constructor and stays null.
            LastTravelDate = DateTime.Now;
            IsFutureTrip = true;
            Travellers = new List<Traveller>();
        }

        public bool IsLocked { get; set; }
        public List<Comment> Comments { get; set; }
        public List<FileTravelAttachmentDetail> Attachments { get; set; }
        public Comment ReasonForTravel { get; set; }
        public PaymentDetails PaymentDetails { get; set; }
        public TravelPermissions Permissions { get; set; }
        public Shared.Company Tmc { get; set; }
        public string Pcc { get; set; }
        public string IataNumber { get; set; }
        public DateTime? LastTravelDate { get; set; }
        public bool IsFutureTrip { get; set; }
        public TravelBookingOptions BookingSettings { get; set; }
        public List<Traveller> Travellers { get; set; }
    }

}
