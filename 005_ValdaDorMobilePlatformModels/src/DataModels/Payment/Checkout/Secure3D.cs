/*
 * Bindable card-authentication values held as strings that start empty, plus an amount and two
 * flags.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Payment.Checkout
{
	public class Secure3D : BindableBase
	{
		private string _transactionId = "";
		public string TransactionId
		{
			get => _transactionId;
			set => SetProperty(ref _transactionId, value);
		}

		private string _eciFlag = "";
		public string EciFlag
		{
			get => _eciFlag;
			set => SetProperty(ref _eciFlag, value);
		}

		private string _xId = "";
		public string XId
		{
			get => _xId;
			set => SetProperty(ref _xId, value);
		}

		private string _cavv = "";
		public string Cavv
		{
			get => _cavv;
			set => SetProperty(ref _cavv, value);
		}

		/// <summary>
		/// Amount is nullable but starts at 0.00 rather than null, so it is null only if a caller
		/// assigns null.
		/// </summary>
		private decimal? _amount = 0.00m;
		public decimal? Amount
		{
			get => _amount;
			set => SetProperty(ref _amount, value);
		}

		private bool _enrolled = false;
		public bool Enrolled
		{
			get => _enrolled;
			set => SetProperty(ref _enrolled, value);
		}

		private bool _noSecure3D = false;
		public bool NoSecure3D
		{
			get => _noSecure3D;
			set => SetProperty(ref _noSecure3D, value);
		}
	}
}
