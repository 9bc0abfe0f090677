/*
 * A payment card that is also a form of payment. It adds the company guid, user id, holder,
 * provider, number, expiry month and year, and the session it applies to, plus the CardInPocket,
 * CardEdited and NoCompanyCard flags.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Payment
{
    public class SettlementCard : FormOfPayment
    {
        public Guid CompanyGuid { get; set; }
        public int UserId { get; set; }
        public string CardHolder { get; set; }
        public string CardProvider { get; set; }
        public string CardNumber { get; set; }
        public Guid AppliesToSessionGuid { get; set; }
        public bool CardInPocket { get; set; }
        public bool CardEdited { get; set; }
        public bool NoCompanyCard { get; set; }
        public int ExpiryMonth { get; set; }
        public int ExpiryYear { get; set; }
    }
}
