/*
 * The shared, bindable state of a travel cart line, used with travel attachments. It adds a
 * confirmation number, a description, comments, the travel system, missed-savings and
 * policy-breach reasons, locality, order details, a last-item flag and a start time. The class is
 * concrete, so it can be used on its own as well as serving as the base of the hotel and transfer
 * items.
 */
using System;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType
{
	/// <summary>
	/// Fixing the attachment type to AttachmentTravel carries through to every derived travel item.
	/// </summary>
	public class TravelCartItem : CartItem<AttachmentTravel>
	{
		private string _confirmationNumber = string.Empty;
		public string ConfirmationNumber
		{
			get => _confirmationNumber;
			set => SetProperty(ref _confirmationNumber, value);
		}

		private string _description = string.Empty;
		public string Description
		{
			get => _description;
			set => SetProperty(ref _description, value);
		}

		private ObservableCollection<Comment> _comments = new ObservableCollection<Comment>();
		public ObservableCollection<Comment> Comments
		{
			get => _comments;
			set => SetProperty(ref _comments, value);
		}

		/// <summary>
		/// Because this property is named System, within this class and its subclasses the simple
		/// name System resolves to the property before the namespace. Writing System.DateTime there
		/// would therefore fail; use the using directive or global::System instead.
		/// </summary>
		private TravelSystem _system = new TravelSystem();
		public TravelSystem System
		{
			get => _system;
			set => SetProperty(ref _system, value);
		}

		/// <summary>
		/// Both reason comments are null until assigned, unlike the comments collection, which
		/// starts empty.
		/// </summary>
		private Comment _missedSavingsReason = null;
		public Comment MissedSavingsReason
		{
			get => _missedSavingsReason;
			set => SetProperty(ref _missedSavingsReason, value);
		}

		private Comment _policyBreachReason = null;
		public Comment PolicyBreachReason
		{
			get => _policyBreachReason;
			set => SetProperty(ref _policyBreachReason, value);
		}

		private Locality _locality;
		public Locality Locality
		{
			get => _locality;
			set => SetProperty(ref _locality, value);
		}

		private string _orderNumber = string.Empty;
		public string OrderNumber
		{
			get => _orderNumber;
			set => SetProperty(ref _orderNumber, value);
		}
		
		private DateTime? _orderTimeStamp = null;
		public DateTime? OrderTimeStamp
		{
			get => _orderTimeStamp;
			set => SetProperty(ref _orderTimeStamp, value);
		}

		/// <summary>
		/// The flag is only stored; it is not kept in step with the item's position in a cart's
		/// Items.
		/// </summary>
		private bool _isNotLastItem = false;
		public bool IsNotLastItem
		{
			get => _isNotLastItem;
			set => SetProperty(ref _isNotLastItem, value);
		}

		/// <summary>
		/// This starts at DateTime.MinValue rather than null, so a null check alone does not show
		/// whether a start time was set.
		/// </summary>
		private DateTime? _beginningDateTimeOfItem = DateTime.MinValue;
		public DateTime? BeginningDateTimeOfItem
		{
			get => _beginningDateTimeOfItem;
			set => SetProperty(ref _beginningDateTimeOfItem, value);
		}
	}
}
