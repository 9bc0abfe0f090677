/*
 * Bindable record of a user's stored signature: its attachment, the owning user's id and name, and
 * a creation date, each notifying on change.
 */
using System;

using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile
{
    public class UserSignature : BindableBase
    {
        private Attachment _attachment = null;

        public Attachment Attachment
        {
            get => _attachment;
            set => SetProperty(ref _attachment, value);
        }

        /// <summary>
        /// CreatedDate starts null and UserId at -1, so a new instance carries no date and no user
        /// until they are assigned.
        /// </summary>
        private DateTime? _createdDate = null;
        private int _userId = -1;
        private string _userName = "";
        
        public int UserId
        {
            get => _userId;
            set => SetProperty(ref _userId, value);
        }
        
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }
        
        public DateTime? CreatedDate
        {
            get => _createdDate;
            set => SetProperty(ref _createdDate, value);
        }
    }
}
