/*
 * Holds the settings of one travel session. These are the company, business unit and booker it
 * belongs to, the policy group and settlement card in use, and the currency and tax context. A
 * session currency code is kept apart from CurrencyCode and its ExchangeRate, symbol and country.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Travel.Session
{
    public class TravelSession
    {
        public int Id { get; set; }
        public Guid Uid { get; set; }
        public int CompanyId { get; set; }
        public int BusinessUnitId { get; set; }
        public int TmcId { get; set; }
        public string Pcc { get; set; }
        public int TravelBookerId { get; set; }
        public string TravelBookName { get; set; }
        public string IataNumber { get; set; }
        public int PolicyGroupId { get; set; }
        /// <summary>
        /// TimeStamp is a DateTime with no offset, so its time zone depends on how it is filled.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        public Guid SettlementCardGuid { get; set; }
        public string SessionCountryCode { get; set; }
        public string SessionCurrencyCode { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencyName { get; set; }
        public string CurrencySymbol { get; set; }
        public string CurrencyCountryCode { get; set; }
        public decimal ExchangeRate { get; set; }
        public bool IsDefaultCurrency { get; set; }
        public string TaxName { get; set; }
        public decimal TaxRate { get; set; }
        public string TaxCountryCode { get; set; }
        public string BankServCurrencyCode { get; set; }
    }
}
