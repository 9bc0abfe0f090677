/*
 * Carries the optional identifiers a push notification may refer to: a cart, a cart item, a
 * document, an approval, a feedback entry or a transfer update. Every field is nullable and starts
 * null, so a caller finds out which references a payload holds by checking HasValue on each.
 */
using System;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications
{
    public class PushPayload : BindableBase
    {
        private int? _pushId;
        private int? _cartId;
        private Guid? _cartGuid;
        private int? _cartItemNumber;
        private int? _documentId;
        /// <summary>
        /// Approval and feedback references are Guids while the others are ints. The cart has two
        /// separate fields, CartId and CartGuid.
        /// </summary>
        private Guid? _approvalGuid;
        private Guid? _feedbackGuid;
        private int? _transferUpdateId;

        public int? PushId
        {
            get => _pushId;
            set => SetProperty(ref _pushId, value);
        }

        public int? CartId
        {
            get => _cartId;
            set => SetProperty(ref _cartId, value);
        }

        public Guid? CartGuid
        {
            get => _cartGuid;
            set => SetProperty(ref _cartGuid, value);
        }

        public int? CartItemNumber
        {
            get => _cartItemNumber;
            set => SetProperty(ref _cartItemNumber, value);
        }

        public int? DocumentId
        {
            get => _documentId;
            set => SetProperty(ref _documentId, value);
        }

        public Guid? ApprovalGuid
        {
            get => _approvalGuid;
            set => SetProperty(ref _approvalGuid, value);
        }

        public Guid? FeedbackGuid
        {
            get => _feedbackGuid;
            set => SetProperty(ref _feedbackGuid, value);
        }

        public int? TransferUpdateId {
            get => _transferUpdateId;
            set => SetProperty(ref _transferUpdateId, value);
        }
    }
}
