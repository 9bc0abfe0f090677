/*
 * A document on the user's profile, typed by a string Type. Expiry, DateAdministered, Attachment
 * and MultiEntryVisa are nullable, so any of them may be absent.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.User
{
    public class UserDocument
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string Number { get; set; }
        public string CountryCode { get; set; }
        public string Country { get; set; }
        public string Description { get; set; }
        public DateTime? Expiry { get; set; }
        public bool IsDefault { get; set; }
        public Guid? Attachment { get; set; }
        public DateTime? DateAdministered { get; set; }
        public bool? MultiEntryVisa { get; set; }
    }
}
