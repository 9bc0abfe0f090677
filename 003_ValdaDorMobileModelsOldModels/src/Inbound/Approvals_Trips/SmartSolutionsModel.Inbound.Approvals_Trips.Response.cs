/*
 * Holds one approval-list entry and its travellers as received from the service. It derives from
 * Prism's BindableBase so that two properties can tell a bound view about changes; the rest are
 * plain auto-properties that raise no notice.
 */
using System;
using System.Collections.Generic;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Models.Old.Models.Inbound.Approvals_Trips
{
    public class ApprovalListResponseModel : BindableBase
    {
        public int? approval_id { get; set; }
        public int? cart_CartID { get; set; }
        public Guid? cart_Guid { get; set; }
        public Guid? flow_GUID { get; set; }
        public string cart_TripRef { get; set; }
        
        public string cadd_TripName { get; set; }
        public DateTime? cadd_FirstTravelDate { get; set; }
        public DateTime? cadd_LastTravelDate { get; set; }
  
        public string flow_StartedDate { get; set; }
        public DateTime? cadd_ExpiryDate { get; set; }
        public bool? IsSuperuser { get; set; }
        private DateTime? _cadd_ExpiryDate_DateTime;
        /// <summary>
        /// Only this expiry member raises a change notice through SetProperty; cadd_ExpiryDate
        /// above is a plain auto-property.
        /// </summary>
        public DateTime? cadd_ExpiryDate_DateTime { get => _cadd_ExpiryDate_DateTime; set => SetProperty(ref _cadd_ExpiryDate_DateTime, value); }

        public string stat_Status { get; set; }

        public string stat_Severity { get; set; }

        private string _stat_HeaderColour;

        /// <summary>
        /// When the stored colour is null or empty, the getter writes the fallback value into the
        /// field and returns it, without raising a change notice.
        /// </summary>
        public string stat_HeaderColour { get { if (string.IsNullOrEmpty(_stat_HeaderColour)) _stat_HeaderColour = "#A8B8CE"; return _stat_HeaderColour; } set => SetProperty(ref _stat_HeaderColour, value); }

        public string ApprovalURL { get; set; }
        public string PaxString { get; set; }
        public List<Traveller> Travellers { get; set; }
        public string ApproveTravellers { get; set; }

        public bool? IsTravel { get; set; }
        public int? ciadd_SectorTypeID { get; set; }
    }

    public class Traveller
    {
        public string TravellerName { get; set; }
    }
}
