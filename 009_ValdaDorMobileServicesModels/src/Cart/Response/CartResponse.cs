using System;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Cart.Response
{
    /// <summary>
    /// Cart response recived from the Web API
    /// </summary>
    public class CartResponse
    {
        /// <summary>
        /// Cart Id
        /// </summary
        public int Id { get; set; }

        /// <summary>
        /// Unique guid associated with a cart
        /// </summary
        public Guid SessionGuid { get; set; }

        /// <summary>
        /// New Session guid
        /// </summary
        public Guid RotateGuid { get; set; }

        /// <summary>
        /// Cart access token associated with globals
        /// </summary
        public string AccessToken { get; set; }

        /// <summary>
        /// Booking status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// API message
        /// </summary
        public string Message { get; set; }
    }
}
