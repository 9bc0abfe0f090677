/*
 * A response carrying session and rotate Guids, a trip reference, an access token and any
 * validation errors.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Validation;

namespace ValdaDor.Mobile.Services.Models.Travel.Booking.Complete
{
    public class TravelCartResponse
    {
        public Guid SessionGuid { get; set; }

        public Guid RotateGuid { get; set; }

        public string TripReference { get; set; } = "";

        public string AccessToken { get; set; }

        /// <summary>
        /// Errors starts as an empty list, so an empty list means no errors unless it is set to
        /// null.
        /// </summary>
        public List<ValidationError> Errors { get; set; } = new List<ValidationError>();
    }
}
