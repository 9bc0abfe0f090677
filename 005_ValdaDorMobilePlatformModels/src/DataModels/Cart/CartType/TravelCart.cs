/*
 * Travel booking cart built on the generic cart with travel items and travel attachments, adding
 * comments, the reason for travel, payment and permission data, agency identifiers, trip timing
 * flags, booking options and the travellers. Every property goes through SetProperty, so a bound
 * view is notified when a value is replaced. Nothing here checks or enforces any of the values;
 * IsLocked, for example, does not stop other setters.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType
{
    public class TravelCart : Cart<TravelCartItem, AttachmentTravel>
    {
        private bool _isLocked;
        private List<Comment> _comments = new List<Comment>();
        private List<AttachmentTravel> _attachments = new List<AttachmentTravel>();
        private Comment _reasonForTravel = new Comment();
        /// <summary>
        /// These six start null, while the lists, ReasonForTravel and BookingSettings are created
        /// up front, so only these six need null checks before use.
        /// </summary>
        private PaymentDetails _paymentDetails;
        private TravelPermissions _permissions;
        private Shared.Company _tmc;
        private string _pcc;
        private string _iataNumber;
        private DateTime? _lastTravelDate;
        private bool _isFutureTrip;
        private TravelBookingOptions _bookingSettings = new TravelBookingOptions();

        private List<Traveller> _travellers = new List<Traveller>();

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }

        /// <summary>
        /// Comments is a plain List: adding or removing items raises no notification, and since
        /// SetProperty compares by equality, reassigning the same list instance raises none either;
        /// assign a new list to refresh bindings.
        /// </summary>
        public List<Comment> Comments
        {
            get => _comments;
            set => SetProperty(ref _comments, value);
        }
        public List<AttachmentTravel> Attachments
        {
            get => _attachments;
            set => SetProperty(ref _attachments, value);
        }
        public Comment ReasonForTravel
        {
            get => _reasonForTravel;
            set => SetProperty(ref _reasonForTravel, value);
        }

        public PaymentDetails PaymentDetails
        {
            get => _paymentDetails;
            set => SetProperty(ref _paymentDetails, value);
        }

        public TravelPermissions Permissions
        {
            get => _permissions;
            set => SetProperty(ref _permissions, value);
        }

        public Shared.Company Tmc
        {
            get => _tmc;
            set => SetProperty(ref _tmc, value);
        }

        public string Pcc
        {
            get => _pcc;
            set => SetProperty(ref _pcc, value);
        }

        public string IataNumber
        {
            get => _iataNumber;
            set => SetProperty(ref _iataNumber, value);
        }

        public DateTime? LastTravelDate
        {
            get => _lastTravelDate;
            set => SetProperty(ref _lastTravelDate, value);
        }

        public bool IsFutureTrip
        {
            get => _isFutureTrip;
            set => SetProperty(ref _isFutureTrip, value);
        }

        public TravelBookingOptions BookingSettings
        {
            get => _bookingSettings;
            set => SetProperty(ref _bookingSettings, value);
        }

        #region staff

        /// <summary>
        /// Same notification rule as Comments: only replacing the list is reported.
        /// </summary>
        public List<Traveller> Travellers
        {
            get => _travellers;
            set => SetProperty(ref _travellers, value);
        }

        #endregion

    }
}
