/*
 * Groups push notifications under one PushCategory, with an item count, an unread count, and the
 * text and date of the latest message. The counts and latest-message fields are stored values, not
 * derived from Notifications. Adding or removing items, or marking one read, leaves them unchanged
 * until the caller sets them.
 */
using System;
using System.Collections.ObjectModel;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications
{
    public class PushNotificationGroup : BindableBase
    {
        private int _count = 0;
        private ObservableCollection<PushNotification> _notifications = new ObservableCollection<PushNotification>();
        private int _unreadCount = 0;
        private DateTime _lastMessageReceivedDate;
        /// <summary>
        /// Category and Notifications start as new empty objects, so bindings can read them without
        /// a null check.
        /// </summary>
        private PushCategory _category = new PushCategory();
        private string _lastMessageReceived = "";

        public ObservableCollection<PushNotification> Notifications
        {
            get => _notifications;
            set => SetProperty(ref _notifications, value);
        }

        public int Count
        {
            get => _count;
            set => SetProperty(ref _count, value);
        }

        public int UnReadCount
        {
            get => _unreadCount;
            set => SetProperty(ref _unreadCount, value);
        }

        public string LastMessageReceived
        {
            get => _lastMessageReceived;
            set => SetProperty(ref _lastMessageReceived, value);
        }

        public PushCategory Category
        {
            get => _category;
            set => SetProperty(ref _category, value);
        }

        public DateTime LastMessageReceivedDate
        {
            get => _lastMessageReceivedDate;
            set => SetProperty(ref _lastMessageReceivedDate, value);
        }
    }
}
