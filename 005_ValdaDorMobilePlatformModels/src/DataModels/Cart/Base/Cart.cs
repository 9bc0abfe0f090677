/*
 * Provides the shared, bindable state of a cart: identity, naming, locality, currency, user,
 * business unit, default cost center split, item list, status, approval guid, total and
 * timestamps. Every property raises PropertyChanged through Prism's SetProperty when it is
 * assigned a different value. Concrete carts fix the item type, and the item type in turn fixes
 * the attachment type, so a cart and its items always agree on the attachment class. No property
 * is computed from another; totals, status and dates change only when assigned.
 */
using System;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.Base
{
	/// <summary>
	/// The new() constraints require both type arguments to have a public parameterless
	/// constructor. TCartItemType must also derive from CartItem of the same TAttachmentType.
	/// </summary>
	public abstract class Cart<TCartItemType, TAttachmentType> : BindableBase where TCartItemType : CartItem<TAttachmentType>, new() where TAttachmentType : Attachment, new()
	{
        private int _id;
		public int Id
		{
			get => _id;
			set => SetProperty(ref _id, value);
		}

		private Guid _guid;
		public Guid Guid
		{
			get => _guid;
			set => SetProperty(ref _guid, value);
		}

		private string _name = string.Empty;
		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		private string _reference = string.Empty;
		public string Reference
		{
			get => _reference;
			set => SetProperty(ref _reference, value);
		}

		/// <summary>
		/// There is no initializer, so the field starts at the default for the Locality type.
		/// </summary>
		private Locality _locality;
		public Locality Locality
		{
			get => _locality;
			set => SetProperty(ref _locality, value);
		}

		private string _currency = string.Empty;
		public string Currency
		{
			get => _currency;
			set => SetProperty(ref _currency, value);
		}

		private UserExtraDetail _user = new UserExtraDetail();
		public UserExtraDetail User
		{
			get => _user;
			set => SetProperty(ref _user, value);
		}

		private BusinessUnit _businessUnit = new BusinessUnit();
		public BusinessUnit BusinessUnit
		{
			get => _businessUnit;
			set => SetProperty(ref _businessUnit, value);
		}

		/// <summary>
		/// The split starts as an empty collection. Adding or removing entries raises
		/// CollectionChanged on that collection, while only replacing the whole collection raises
		/// PropertyChanged for DefaultAllocationSplit.
		/// </summary>
		private ObservableCollection<CostCenterAllocation> _defaultAllocationSplit = new ObservableCollection<CostCenterAllocation>();
		public ObservableCollection<CostCenterAllocation> DefaultAllocationSplit
		{
			get => _defaultAllocationSplit;
			set => SetProperty(ref _defaultAllocationSplit, value);
		}

		private string _submittedBy = string.Empty;
		public string SubmittedBy
		{
			get => _submittedBy;
			set => SetProperty(ref _submittedBy, value);
		}

		/// <summary>
		/// Assigning the same collection instance again raises no PropertyChanged, because
		/// SetProperty finds the value unchanged.
		/// </summary>
		private ObservableCollection<TCartItemType> _items = new ObservableCollection<TCartItemType>();
		public ObservableCollection<TCartItemType> Items
		{
			get => _items;
			set => SetProperty(ref _items, value);
		}

        /// <summary>
        /// A new cart starts with a status whose Type is Open.
        /// </summary>
        private Status<CartStatusType> _status = new Status<CartStatusType>{ Type = CartStatusType.Open };
		public Status<CartStatusType> Status
		{
			get => _status;
			set => SetProperty(ref _status, value);
		}

		/// <summary>
		/// ApprovalGuid stays Guid.Empty until a value is assigned.
		/// </summary>
		private Guid _approvalGuid;
		public Guid ApprovalGuid
		{
			get => _approvalGuid;
			set => SetProperty(ref _approvalGuid, value);
		}

        private Total _total = new Total();
		public Total Total
		{
			get => _total;
			set => SetProperty(ref _total, value);
		}

		/// <summary>
		/// Both timestamps stay null until set; nothing in the class stamps them.
		/// </summary>
		private DateTime? _dateCreated = null;
		public DateTime? DateCreated
		{
			get => _dateCreated;
			set => SetProperty(ref _dateCreated, value);
		}

		private DateTime? _lastModified = null;
		public DateTime? LastModified
		{
			get => _lastModified;
			set => SetProperty(ref _lastModified, value);
		}
	}
}
