/*
 * Records a signature image Guid with the id and name of its user and an optional creation date.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.User
{
    public class UserSignatureDetail
    {
        public Guid SignatureImageGuid { get; set; }
        public int SignatureUserId { get; set; }
        public string SignatureUser { get; set; }
        public DateTime? CreatedDate { get; set; }
    }
}
