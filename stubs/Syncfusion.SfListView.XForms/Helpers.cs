// Stands in for the list view's helpers in Syncfusion.SfListView.XForms: the list's visual
// container and the range of rows it shows, and a behaviour that can be put on a list. As nothing
// is drawn or scrolled, every displayed row counts as visible.
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms.Control.Helpers
{
    public static class ListViewHelpers
    {
        public static VisualContainer GetVisualContainer(this SfListView listView) => new VisualContainer(listView);
    }

    public class VisualContainer
    {
        internal VisualContainer(SfListView listView) => ScrollRows = new ScrollRows(listView);

        public ScrollRows ScrollRows { get; }
    }

    public class ScrollRows
    {
        private readonly SfListView _listView;

        internal ScrollRows(SfListView listView) => _listView = listView;

        /// <summary>Index of the last shown row, or -1 when the list shows nothing.</summary>
        public int LastBodyVisibleLineIndex => _listView.DisplayedItems.Count - 1;

    }
}

namespace Syncfusion.ListView.XForms
{
    /// <summary>A behaviour for a list view; it keeps the list it is attached to.</summary>
    public class ListViewScrollBehavior : Behavior<SfListView>
    {
        protected SfListView ListView { get; private set; }

        protected override void OnAttachedTo(SfListView bindable)
        {
            base.OnAttachedTo(bindable);
            ListView = bindable;
        }

        protected override void OnDetachingFrom(SfListView bindable)
        {
            ListView = null;
            base.OnDetachingFrom(bindable);
        }
    }
}
