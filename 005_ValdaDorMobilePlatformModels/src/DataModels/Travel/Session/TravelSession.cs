/*
 * Carries the context of a booking session: the company, business unit, booker and policy group
 * ids, the session's country and currency, a display currency with its exchange rate, and a tax
 * name and rate. It raises no change notification. Integer ids default to -1 and strings to empty,
 * so unset values stand apart from real ones.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Session
{
	public class TravelSession
	{
		public int Id { get; set; } = -1;

		/// <summary>
		/// Uid and SettlementCardGuid have no initializer, so they stay Guid.Empty until assigned.
		/// </summary>
		private Guid _uid;
		public Guid Uid
		{
			get => _uid;
			set => _uid = value;
		}

		public int CompanyId { get; set; } = -1;
		public int BusinessUnitId { get; set; } = -1;
		public int TmcId { get; set; } = -1;
		public string Pcc { get; set; } = "";
		public int TravelBookerId { get; set; } = -1;
		public string IataNumber { get; set; } = "";
		public int PolicyGroupId { get; set; } = -1;
		/// <summary>
		/// TimeStamp is taken from local time when the object is created and keeps that value until
		/// a caller overwrites it.
		/// </summary>
		public DateTime TimeStamp { get; set; } = DateTime.Now;
		private Guid _settlementCardGuid;
		public Guid SettlementCardGuid
		{
			get => _settlementCardGuid;
			set => _settlementCardGuid = value;
		}
		public string SessionCountryCode { get; set; } = "";
		public string SessionCurrencyCode { get; set; } = "";
		public int CheckSum { get; set; } = 0;
		public string TravelBookName { get; set; } = "";
		public string SiteVersion { get; set; } = "";
		public string CurrencyCode { get; set; } = "";
		public string CurrencyName { get; set; } = "";
		private decimal _exchangeRate;
		public decimal ExchangeRate
		{
			get => _exchangeRate;
			set => _exchangeRate = value;
		}
		public bool IsDefaultCurrency { get; set; } = false;
		public string CurrencyCountryCode { get; set; } = "";
		public string CurrencySymbol { get; set; } = "";
		public string TaxName { get; set; } = "";
		private decimal _taxRate;
		public decimal TaxRate
		{
			get => _taxRate;
			set => _taxRate = value;
		}
		public string TaxCountryCode { get; set; } = "";
		public string BankServCurrencyCode { get; set; } = "";
	}
}
