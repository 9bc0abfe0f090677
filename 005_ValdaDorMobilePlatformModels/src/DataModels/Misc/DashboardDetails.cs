/*
 * Bindable set of dashboard values: counters for notifications, trips, approvals, receipts, claims
 * and profile items, passport flags, user behaviour indicators, Popi text and link, and two
 * permission flags. Every field starts at zero, false or an empty string, so an instance can be
 * read before any data arrives. Each setter raises PropertyChanged only when the value changes.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Misc
{
	public class DashboardDetails : BindableBase
	{
		/// <summary>
		/// Activity counters have no range checks, so a negative value is stored as given.
		/// </summary>
		private int _notificationsCount = 0;
		public int NotificationsCount
		{
			get => _notificationsCount;
			set => SetProperty(ref _notificationsCount, value);
		}

		private int _myTripsCount = 0;
		public int MyTripsCount
		{
			get => _myTripsCount;
			set => SetProperty(ref _myTripsCount, value);
		}

		private int _approvalsCount = 0;
		public int ApprovalsCount
		{
			get => _approvalsCount;
			set => SetProperty(ref _approvalsCount, value);
		}

		private int _receiptCount = 0;
		public int ReceiptCount
		{
			get => _receiptCount;
			set => SetProperty(ref _receiptCount, value);
		}
		private int _expenseClaimsCount = 0;
		public int ExpenseClaimsCount
		{
			get => _expenseClaimsCount;
			set => SetProperty(ref _expenseClaimsCount, value);
		}
		/// <summary>
		/// Counts for profile items such as addresses, passports, drivers, loyalty, cars, visas,
		/// vaccinations and Gautrain; each is independent of the others.
		/// </summary>
		private int _addressCount = 0;
		public int AddressCount
		{
			get => _addressCount;
			set => SetProperty(ref _addressCount, value);
		}
		private int _passportCount = 0;
		public int PassportCount
		{
			get => _passportCount;
			set => SetProperty(ref _passportCount, value);
		}
		private int _driversCount = 0;
		public int DriversCount
		{
			get => _driversCount;
			set => SetProperty(ref _driversCount, value);
		}
		private int _loyaltyCount = 0;
		public int LoyaltyCount
		{
			get => _loyaltyCount;
			set => SetProperty(ref _loyaltyCount, value);
		}
		private int _carCount = 0;
		public int CarCount
		{
			get => _carCount;
			set => SetProperty(ref _carCount, value);
		}
		private int _visaCount = 0;
		public int VisaCount
		{
			get => _visaCount;
			set => SetProperty(ref _visaCount, value);
		}
		private int _vaccinationCount = 0;
		public int VaccinationCount
		{
			get => _vaccinationCount;
			set => SetProperty(ref _vaccinationCount, value);
		}
		private int _gautrainCount = 0;
		public int GautrainCount
		{
			get => _gautrainCount;
			set => SetProperty(ref _gautrainCount, value);
		}
		/// <summary>
		/// PassportWarning and PassportExpired are separate flags; nothing here keeps them
		/// exclusive, so both can be true at once.
		/// </summary>
		private bool _passportWarning = false;
		public bool PassportWarning
		{
			get => _passportWarning;
			set => SetProperty(ref _passportWarning, value);
		}

		private bool _passportExpired = false;
		public bool PassportExpired
		{
			get => _passportExpired;
			set => SetProperty(ref _passportExpired, value);
		}

		/// <summary>
		/// UserBehaviorAverage is an integer with no range check; the happy-face and show flags are
		/// stored separately rather than derived from it.
		/// </summary>
		private int _userBehaviorAverage = 0;
		public int UserBehaviorAverage
		{
			get => _userBehaviorAverage;
			set => SetProperty(ref _userBehaviorAverage, value);
		}

		private bool _userBehaviorHappyFace = false;
		public bool UserBehaviorHappyFace
		{
			get => _userBehaviorHappyFace;
			set => SetProperty(ref _userBehaviorHappyFace, value);
		}

		private bool _userBehaviorShow = false;
		public bool UserBehaviorShow
		{
			get => _userBehaviorShow;
			set => SetProperty(ref _userBehaviorShow, value);
		}

		/// <summary>
		/// The Popi wording, link and message are independent strings that start empty.
		/// </summary>
		private string _popiLinkWording = "";
		public string PopiLinkWording
		{
			get => _popiLinkWording;
			set => SetProperty(ref _popiLinkWording, value);
		}

		private string _popiLinkUrl = "";
		public string PopiLinkUrl
		{
			get => _popiLinkUrl;
			set => SetProperty(ref _popiLinkUrl, value);
		}

		private string _popiMobileMessage = "";
		public string PopiMobileMessage
		{
			get => _popiMobileMessage;
			set => SetProperty(ref _popiMobileMessage, value);
		}

		/// <summary>
		/// Both permission flags start false, so they read as not allowed until a caller sets them.
		/// </summary>
		private bool _allowStoredCardInPocket = false;
		public bool AllowStoredCardInPocket
		{
			get => _allowStoredCardInPocket;
			set => SetProperty(ref _allowStoredCardInPocket, value);
		}

		private bool _canUseBookings = false;
		public bool CanUseBookings
		{
			get => _canUseBookings;
			set => SetProperty(ref _canUseBookings, value);
		}

	}
}
