/*
 * Base view model for Prism dialogs, holding bindable title, message and closing options plus a
 * content-status state machine. The constructor borrows the navigation service of the page on
 * screen. Closing goes through the RequestClose event, which the cancel command also raises.
 * ChangeContentStatus sets the loading, content, no-content and refreshing flags together, so a
 * view binds to them instead of working out visibility itself.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Base.ViewModel
{
    public abstract class ValdaDorDialogViewModelBase : BindableBase, IDialogAware
    {
		#region Attributes

		private string _title;
		private string _message;
		private bool _canClose;
		private bool _useBackgroundMask;
		private bool _closeOnBackgroundTap;
		#endregion

		protected ValdaDorDialogViewModelBase()
        {
            // Default
            _title = "";
            _message = "";

            // Dialogs can close by default; a subclass sets CanClose to false to block closing
            // through CanCloseDialog.
            this.CanClose = true;
            // Cancel closes with null parameters, so the receiver of the dialog result gets no
            // values.
            this.CancelClickCommand = new DelegateCommand(() => { this.CloseDialogAction(null); });

            // The BindingContext of the page currently shown under Application.Current.MainPage is
            // read, so that page must exist when the dialog view model is created.
            var page = PageUtilities.GetCurrentPage(Application.Current.MainPage);
            var viewModelObject = page.BindingContext;
            // When the current page's BindingContext is not a ValdaDorViewModelBase,
            // NavigationService stays null.
            if (viewModelObject is ValdaDorViewModelBase viewModel)
            {
                NavigationService = viewModel.NavigationService;
            }
        }
        protected INavigationService NavigationService { get; }

        #region Title
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        #endregion

        #region Message
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
        #endregion
        #region CanClose
        public bool CanClose
		{
			get => _canClose;
			set => SetProperty(ref _canClose, value);
		}
		#endregion

		#region UseBackgroundMask
		/// <summary>
		/// UseBackgroundMask and CloseOnBackgroundTap start as false unless a subclass sets them.
		/// </summary>
		public bool UseBackgroundMask
		{
			get => _useBackgroundMask;
			set => SetProperty(ref _useBackgroundMask, value);
		}
		#endregion

		#region CloseOnBackgroundTap
		public bool CloseOnBackgroundTap
		{
			get => _closeOnBackgroundTap;
			set => SetProperty(ref _closeOnBackgroundTap, value);
		}
		#endregion

		#region CancelClickCommand
		public DelegateCommand CancelClickCommand { get; }
		#endregion


		//IDialogAware Interface
		public event Action<IDialogParameters> RequestClose;

		public bool CanCloseDialog()
		{
			return CanClose;
		}

		/// <summary>
		/// If nothing has subscribed to RequestClose, this call does nothing and the dialog stays
		/// open.
		/// </summary>
		public void CloseDialogAction(IDialogParameters result = null)
		{
			RequestClose?.Invoke(result);
		}

		// Event that the popup is closing
		public virtual void OnDialogClosed()
		{
			
		}

		// Received when the popup is opened.
		public virtual void OnDialogOpened(IDialogParameters parameters)
		{
			
		}

        #region Content Status
        /// <summary>
        /// This is a public field rather than a notifying property, so bindings are not told when
        /// it changes.
        /// </summary>
        public LoadingStatus CurrentStatus;

        #region IsNoContentVisibleProperty
        private bool _isNoContentVisible;
        public bool IsNoContentVisible
        {
            get => _isNoContentVisible;
            set => SetProperty(ref _isNoContentVisible, value);
        }
        #endregion

        #region IsContentVisible
        private bool _isContentVisible;
        public bool IsContentVisible
        {
            get => _isContentVisible;
            set => SetProperty(ref _isContentVisible, value);
        }
        #endregion

        #region IsRefreshing
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }
        #endregion

        #region IsLoadingVisible

        private bool _isLoadingVisible;
        public bool IsLoadingVisible
        {
            get => _isLoadingVisible;
            set => SetProperty(ref _isLoadingVisible, value);
        }

        #endregion
        /// <summary>
        /// Change the status of the content that is displayed in the screen.
        /// If you use this method, you have to maintain all the content status bound to the view refreshed.
        /// </summary>
        /// <param name="status">Content Status</param>
        public void ChangeContentStatus(LoadingStatus status)
        {
            // CurrentStatus is updated even for a status that no branch matches, and in that case
            // the visibility flags keep their earlier values.
            CurrentStatus = status;
            if (status == LoadingStatus.Loading)
            {
                IsLoadingVisible = true;
                IsNoContentVisible = false;
                IsContentVisible = false;
                IsRefreshing = false;
            }
            else if (status == LoadingStatus.ShowContent)
            {
                IsLoadingVisible = false;
                IsNoContentVisible = false;
                IsContentVisible = true;
                IsRefreshing = false;
            }
            else if (status == LoadingStatus.NoContent)
            {
                IsLoadingVisible = false;
                IsContentVisible = false;
                IsNoContentVisible = true;
                IsRefreshing = false;
            }
            else if (status == LoadingStatus.PullToRefresh)
            {
                IsLoadingVisible = false;
                IsContentVisible = true;
                IsNoContentVisible = false;
                IsRefreshing = true;
            }
        }
        #endregion
    }
}
