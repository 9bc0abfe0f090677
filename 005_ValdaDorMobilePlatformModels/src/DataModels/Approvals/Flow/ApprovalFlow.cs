/*
 * Models one step of an approval flow as a bindable object: its id, name, active, showing and
 * mandatory flags, the candidate users and the chosen one. Choosing a user also turns on
 * IsClearVisible, and a command can be attached for a view to bind to.
 */
using System.Windows.Input;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow
{
    public class ApprovalFlow : Prism.Mvvm.BindableBase
    {
        #region Fields
        private ICommand _clickCommand = null;
        private string _fieldToUpdate = "";
        private int _id = -1;
        private bool _isActive = false;
        private bool _isClearVisible = false;
        private bool _isMandatory = false;
        private bool _isShowing = false;
        private string _name = "";
        private ApprovalUser _selectedUser = null;
        private System.Collections.Generic.List<ApprovalUser> _users = new System.Collections.Generic.List<ApprovalUser>();
        #endregion

        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string FieldToUpdate
        {
            get { return _fieldToUpdate; }
            set { SetProperty(ref _fieldToUpdate, value); }
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set { SetProperty(ref _isActive, value); }
        }

        public bool IsShowing
        {
            get { return _isShowing; }
            set { SetProperty(ref _isShowing, value); }
        }

        public bool IsMandatory
        {
            get { return _isMandatory; }
            set { SetProperty(ref _isMandatory, value); }
        }

        /// <summary>
        /// Notifies only when the list instance is replaced, not when users are added to or removed
        /// from it.
        /// </summary>
        public System.Collections.Generic.List<ApprovalUser> Users
        {
            get => _users;
            set => SetProperty(ref _users, value);
        }

        public ApprovalUser SelectedUser
        {
            get { return _selectedUser; }
            set
            {
                SetProperty(ref _selectedUser, value);
                // Runs after SetProperty whatever its result, so IsClearVisible becomes true even
                // when the same user is assigned again or the selection is set to null. Nothing in
                // this class sets it back to false.
                IsClearVisible = true;
            }
        }

        public bool IsClearVisible
        {
            get { return _isClearVisible; }
            set { SetProperty(ref _isClearVisible, value); }
        }

        public ICommand ClickCommand
        {
            get => _clickCommand;
            set => SetProperty(ref _clickCommand, value);
        }
    }
}
