/*
 * Holds one received push notification for display: subject and body text, an app link with its
 * id, creation and update times, read state, and a payload of related identifiers. Each setter
 * uses Prism's SetProperty, so bound views see changes such as an item being marked read. Text
 * fields start empty, while Payload starts null and the dates start at DateTime.MinValue until a
 * caller fills them.
 */
using System;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications {
    public class PushNotification : BindableBase {
        private string _subject = "";
        private string _body = "";
        private int _id;
        private int _appLinkId;
        private string _appLink = "";
        private DateTime _dateCreated;
        private DateTime _lastUpdated;
        private bool _isRead;
        /// <summary>
        /// ReadTimestamp is nullable, so it can stay null while IsRead is false. The two values are
        /// stored separately, and nothing here keeps them in step.
        /// </summary>
        private DateTime? _readTimestamp;
        private PushPayload _payload;
        private bool _canNavigate;

        public PushNotification() {}

        public int Id {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Subject {
            get => _subject;
            set => SetProperty(ref _subject, value);
        }

        public string Body {
            get => _body;
            set => SetProperty(ref _body, value);
        }

        public int AppLinkId {
            get => _appLinkId;
            set => SetProperty(ref _appLinkId, value);
        }

        public string AppLink {
            get => _appLink;
            set => SetProperty(ref _appLink, value);
        }

        public DateTime DateCreated {
            get => _dateCreated;
            set => SetProperty(ref _dateCreated, value);
        }

        public DateTime LastUpdated {
            get => _lastUpdated;
            set => SetProperty(ref _lastUpdated, value);
        }

        public bool IsRead {
            get => _isRead;
            set => SetProperty(ref _isRead, value);
        }

        public DateTime? ReadTimestamp {
            get => _readTimestamp;
            set => SetProperty(ref _readTimestamp, value);
        }

        public PushPayload Payload {
            get => _payload;
            set => SetProperty(ref _payload, value);
        }

        public bool CanNavigate {
            get => _canNavigate;
            set => SetProperty(ref _canNavigate, value);
        }
    }
}
