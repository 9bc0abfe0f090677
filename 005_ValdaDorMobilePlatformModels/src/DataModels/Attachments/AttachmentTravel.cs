/*
 * Extends Attachment with the cart, item number, sector and category that link a file to a travel
 * cart, and every constructor starts it unlinked.
 */
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Attachments
{
    public class AttachmentTravel : Attachment
    {
        public AttachmentTravel()
        {
            // A null cart guid and id mean no cart is linked. Item number 0 and a new, empty
            // Sector are the unset values, and the category starts as Travel.
            _cartGuid = null;
            _cartId = null;
            _itemNumber = 0;
            _sector = new Sector();
            _categoryType = Enums.TravelAttachmentCategoryType.Travel;
        }

        /// <summary>
        /// Chains to the base constructor that takes the type as an enum, then applies the same
        /// unlinked defaults as the parameterless constructor.
        /// </summary>
        public AttachmentTravel(int id, Guid guid, AttachmentType type, string fileName, long? fileSize, string localPath, string thumbnailPath) : base(id,guid,type,fileName,fileSize,localPath,thumbnailPath)
        {
            _cartGuid = null;
            _cartId = null;
            _itemNumber = 0;
            _sector = new Sector();
            _categoryType = Enums.TravelAttachmentCategoryType.Travel;
        }

        #region Fields
        private Guid? _cartGuid;
        private int? _cartId;
        private int _itemNumber;
        private Sector _sector;
        private Enums.TravelAttachmentCategoryType _categoryType;
        #endregion

        public Guid? CartGuid
        {
            get { return _cartGuid; }
            set { SetProperty(ref _cartGuid, value); }
        }

        public int? CartId
        {
            get { return _cartId; }
            set { SetProperty(ref _cartId, value); }
        }

        public int ItemNumber
        {
            get { return _itemNumber; }
            set { SetProperty(ref _itemNumber, value); }
        }

        public Sector Sector
        {
            get { return _sector; }
            set { SetProperty(ref _sector, value); }
        }

        public Enums.TravelAttachmentCategoryType CategoryType
        {
            get { return _categoryType; }
            set { SetProperty(ref _categoryType, value); }
        }
    }
}
