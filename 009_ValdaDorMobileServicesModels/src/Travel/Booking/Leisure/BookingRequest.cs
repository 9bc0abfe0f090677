/*
 * A leisure booking request that combines test and validate-only flags, payments, travellers,
 * sector requests and a name that defaults to empty.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Payment.Checkout;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors;

namespace ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure
{
    public class BookingRequest
    {
        public bool TestBooking { get; set; }
        public bool ValidateOnly { get; set; }

        public FormsOfPayment Payments { get; set; }
        /// <summary>
        /// Traveller here resolves to the Sectors type, which holds only a TravellerId, not the
        /// shared profile Traveller.
        /// </summary>
        public List<Traveller> Travellers { get; set; }

        public List <SectorRequest> Sectors { get; set; }

        public string Name { get; set; } = "";
    }
}
