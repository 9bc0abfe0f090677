/*
 * Provides the shared, bindable state of a single cart line: item number, quantity, segment guid,
 * sector, status, cost center allocations, typed attachments and timestamps. Concrete items pick
 * the attachment type.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.Base
{
	/// <summary>
	/// The new() constraint requires TAttachmentType to have a public parameterless constructor.
	/// </summary>
	public abstract class CartItem<TAttachmentType> : BindableBase where TAttachmentType : Attachment, new()
	{
		/// <summary>
		/// A short holds item numbers from -32768 to 32767.
		/// </summary>
		private short _itemNumber;
		public short ItemNumber
		{
			get => _itemNumber;
			set => SetProperty(ref _itemNumber, value);
		}

		private decimal _quantity;
		public decimal Quantity
		{
			get => _quantity;
			set => SetProperty(ref _quantity, value);
		}

        private Guid _segmentGuid;
		public Guid SegmentGuid
		{
			get => _segmentGuid;
			set => SetProperty(ref _segmentGuid, value);
		}

        private Sector _sector = new Sector();
		public Sector Sector
		{
			get => _sector;
			set => SetProperty(ref _sector, value);
		}
		
        /// <summary>
        /// A new item starts with a status whose Type is ItemOpen.
        /// </summary>
        private Status<CartItemStatusType> _status = new Status<CartItemStatusType>{ Type = CartItemStatusType.ItemOpen };
		public Status<CartItemStatusType> Status
		{
			get => _status;
			set => SetProperty(ref _status, value);
		}
			
        private ObservableCollection<CostCenterAllocation> _costCenterAllocations = new ObservableCollection<CostCenterAllocation>();
		public ObservableCollection<CostCenterAllocation> CostCenterAllocations
		{
			get => _costCenterAllocations;
			set => SetProperty(ref _costCenterAllocations, value);
		}

		/// <summary>
		/// This is a List, not an ObservableCollection, so adding or removing attachments raises no
		/// notification; only assigning a new list does.
		/// </summary>
		private List<TAttachmentType> _attachments = new List<TAttachmentType>();
		public List<TAttachmentType> Attachments
		{
			get => _attachments;
			set => SetProperty(ref _attachments, value);
		}

        /// <summary>
        /// Both timestamps stay null until they are assigned.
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
