/*
 * Plain voucher payment with three Guid identifiers and an amount, without change notification.
 * Each Guid field gets a fresh value for each instance, so every new voucher has its own
 * identifiers until a caller overwrites them.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Payment.Checkout
{
	public class VoucherPayment
	{
		private Guid _voucherGuid = Guid.NewGuid();
		public Guid VoucherGuid
		{
			get { return _voucherGuid; }
			set { _voucherGuid = value; }
		}

		private Guid _drawWinnerGuid = Guid.NewGuid();
		public Guid DrawWinnerGuid
		{
			get { return _drawWinnerGuid; }
			set { _drawWinnerGuid = value; }
		}

		private Guid _voucherAmountGuid = Guid.NewGuid();
		public Guid VoucherAmountGuid
		{
			get { return _voucherAmountGuid; }
			set { _voucherAmountGuid = value; }
		}
		private decimal _amount = 0.00M;
		public decimal Amount
		{
			get { return _amount; }
			set { _amount = value; }
		}
	}
}
