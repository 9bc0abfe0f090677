/*
 * Holds the flight number and the carrier code and name for the flight a transfer meets;
 * TravelCartSummary keeps one as TransferInboundFlight. It is a plain class, so setting a value
 * raises no change notification.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Transfer
{
    public class InboundFlight
    {
        #region Private members

        private string _flightNumber = "";
        private string _vendorCode = "";
        private string _vendorName = "";

        #endregion

        #region Public accessors

        public string FlightNumber
        {
            get => _flightNumber;
            set => _flightNumber = value;
        }
        public string VendorCode
        {
            get => _vendorCode;
            set => _vendorCode = value;
        }
        public string VendorName
        {
            get => _vendorName;
            set => _vendorName = value;
        }

        #endregion
    }
}
