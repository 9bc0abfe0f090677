/*
 * Holds one approval request as a Prism BindableBase model, so every setter goes through
 * SetProperty and raises PropertyChanged only when the new value differs from the stored one.
 * Unset values are sentinels rather than nulls: ids are -1, dates are DateTime.MinValue and
 * strings are empty, while Sector starts null. CartGuid and FlowGuid get a fresh Guid per
 * instance, so a new Approval never carries an empty Guid. HeaderColour is the only property with
 * logic of its own, supplying a fallback colour when none has been set.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Approvals
{
    public class Approval : Prism.Mvvm.BindableBase
    {
        #region Fields

        private int _approvalId = -1;
        private string _approvalUrl = "";
        private string _approveTravellers = "";
        private Guid _cartGuid = Guid.NewGuid();
        private int _cartId = -1;
        /// <summary>
        /// DateTime.MinValue marks the expiry and travel dates as not yet set, so callers comparing
        /// dates must treat it as unset rather than as a real date.
        /// </summary>
        private DateTime _expiryDate = DateTime.MinValue;
        private DateTime _firstTravelDate = DateTime.MinValue;
        private Guid _flowGuid = Guid.NewGuid();
        private string _headerColour = "";
        private bool _isSuperuser = false;
        private bool _isTravel = false;
        private DateTime _lastTravelDate = DateTime.MinValue;
        /// <summary>
        /// Starts null, so consumers must check it before reading its members.
        /// </summary>
        private Sector _sector = null;
        private string _severity = "";
        /// <summary>
        /// Unlike the other dates, the start date is held as a string, so this model does no
        /// parsing or formatting of it.
        /// </summary>
        private string _startedDate = "";
        private string _status = "";
        private List<Traveller> _travellers = new List<Traveller>();
        private string _tripName = "";
        private string _tripReference = "";
        #endregion

        public int ApprovalId
        {
            get { return _approvalId; }
            set { SetProperty(ref _approvalId, value); }
        }

        public int CartId
        {
            get { return _cartId; }
            set { SetProperty(ref _cartId, value); }
        }

        public Guid CartGuid
        {
            get { return _cartGuid; }
            set { SetProperty(ref _cartGuid, value); }
        }

        public Guid FlowGuid
        {
            get { return _flowGuid; }
            set { SetProperty(ref _flowGuid, value); }
        }

        public string TripReference
        {
            get { return _tripReference; }
            set { SetProperty(ref _tripReference, value); }
        }

        public string TripName
        {
            get { return _tripName; }
            set { SetProperty(ref _tripName, value); }
        }

        public DateTime FirstTravelDate
        {
            get { return _firstTravelDate; }
            set { SetProperty(ref _firstTravelDate, value); }
        }

        public DateTime LastTravelDate
        {
            get { return _lastTravelDate; }
            set { SetProperty(ref _lastTravelDate, value); }
        }

        public string StartedDate
        {
            get { return _startedDate; }
            set { SetProperty(ref _startedDate, value); }
        }
        
        public bool IsSuperuser
        {
            get { return _isSuperuser; }
            set { SetProperty(ref _isSuperuser, value); }
        }

        public DateTime ExpiryDate
        {
            get { return _expiryDate; }
            set { SetProperty(ref _expiryDate, value); }
        }

        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        public string Severity
        {
            get { return _severity; }
            set { SetProperty(ref _severity, value); }
        }

        public string HeaderColour
        {
            // A null or empty colour is replaced by the fallback and written back into the field.
            // That write bypasses SetProperty, so no PropertyChanged is raised for it. Setting an
            // empty string later gives the fallback again on the next read.
            get
            {
                if (string.IsNullOrEmpty(_headerColour))
                    _headerColour = "#A8B8CE";

                return _headerColour;
            }
            set { SetProperty(ref _headerColour, value); }
        }

        public string ApprovalUrl
        {
            get { return _approvalUrl; }
            set { SetProperty(ref _approvalUrl, value); }
        }

        /// <summary>
        /// SetProperty notifies only when the whole list is replaced by another instance; adding to
        /// or removing from the existing list raises nothing.
        /// </summary>
        public List<Traveller> Travellers
        {
            get => _travellers;
            set => SetProperty(ref _travellers, value);
        }

        public string ApproveTravellers
        {
            get { return _approveTravellers; }
            set { SetProperty(ref _approveTravellers, value); }
        }

        public bool IsTravel
        {
            get { return _isTravel; }
            set { SetProperty(ref _isTravel, value); }
        }

        public Sector Sector
        {
            get { return _sector; }
            set { SetProperty(ref _sector, value); }
        }
    }
}
