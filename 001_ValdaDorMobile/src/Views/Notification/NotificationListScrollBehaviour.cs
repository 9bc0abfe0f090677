/*
 * Tells the notification detail view model which list row is last visible and runs its
 * mark-as-read command each time. On attach it takes the page's binding context as the view model,
 * finds the named list view and its visual container, and hooks layout and scroll-state events;
 * detach unhooks them.
 */
using System;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using ValdaDor.Mobile.Platform.ViewModels.Notifications;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Notification
{
    public class NotificationListScrollBehaviour : Behavior<NotificationDetailListPage>
    {
        private SfListView _listView;
        private VisualContainer _visualContainer;

        NotificationDetailListViewModel ViewModel { get; set; }

        protected override void OnAttachedTo(NotificationDetailListPage bindable)         
        {
            // The binding context is read once here, so a context set later never reaches the
            // handlers.
            ViewModel = (NotificationDetailListViewModel) bindable.BindingContext;
            _listView = bindable.FindByName<SfListView>("NotificationListName");
            
            // If the list or its container is missing, no events are hooked and the base method is
            // not called.
            if (_listView == null)
                return;

            _visualContainer = _listView.GetVisualContainer();

            if (_visualContainer == null)
                return;

            _listView.ScrollStateChanged += listViewScrollStateChanged;
            _listView.LayoutChanged += ListViewOnLayoutChanged;
            
            base.OnAttachedTo(bindable);
        }

        

        protected override void OnDetachingFrom(NotificationDetailListPage bindable)
        {
            if (_listView == null)
                return;

            _listView.ScrollStateChanged -= listViewScrollStateChanged;
            _listView.LayoutChanged -= ListViewOnLayoutChanged;
            
            base.OnDetachingFrom(bindable);
        }

        private void ListViewOnLayoutChanged(object sender, EventArgs e)
        {
            if (_listView == null || _visualContainer == null || ViewModel == null) return;
            ViewModel.LastVisibleIndex = _visualContainer.ScrollRows.LastBodyVisibleLineIndex;
            ViewModel.MarkMessagesAsReadClickCommand.Execute();
            // Moves the recorded row to the top without animation; for example, with rows 0 to 7
            // visible, row 7 becomes the first row shown.
            _listView.ScrollTo(ViewModel.GetItemFroIndex(ViewModel.LastVisibleIndex),Syncfusion.ListView.XForms.ScrollToPosition.Start,false);
            
        }

        private void listViewScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
        {
            if (_visualContainer == null || ViewModel == null) return;
            // Only dragging updates the index and marks messages read; every other scroll state is
            // ignored.
            if (e.ScrollState != ScrollState.Dragging) return;
            ViewModel.LastVisibleIndex = _visualContainer.ScrollRows.LastBodyVisibleLineIndex;
            ViewModel.MarkMessagesAsReadClickCommand.Execute();

        }
    }
}
