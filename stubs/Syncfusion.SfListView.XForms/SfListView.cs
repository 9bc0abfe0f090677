// Stands in for the list view of Syncfusion.SfListView.XForms: a Grid that makes one view
// per item from ItemTemplate (or its selector), shaped by an optional DataSource (sorting and
// grouping, with a header view per group), between the header and footer templates. Tapping an
// item's view raises ItemTapped and selects it; tapping a group header expands or collapses the
// group. Nothing is drawn or scrolled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms;
using ItemsDataSource = Syncfusion.DataSource.DataSource;

namespace Syncfusion.ListView.XForms
{
    public enum SelectionMode
    {
        None,
        Single
    }

    public enum CachingStrategy
    {
        RecycleTemplate,
        CreateNewTemplate
    }

    public enum StickyPosition
    {
        Body,
        Top
    }

    public enum ScrollToPosition
    {
        Start
    }

    public enum ScrollState
    {
        Idle,
        Dragging,
        Programmatic
    }

    public enum ItemType
    {
        Record,
        GroupHeader
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData, ItemType itemType, int position)
        {
            ItemData = itemData;
            ItemType = itemType;
            Position = position;
        }

        /// <summary>The tapped item (a GroupResult for a group header).</summary>
        public object ItemData { get; }
        public ItemType ItemType { get; }

        /// <summary>Index of the item among the list's displayed items.</summary>
        public int Position { get; }
    }

    public class QueryItemSizeEventArgs : EventArgs
    {
        public object DataItem { get; set; }
        public int ItemIndex { get; set; }
        public double ItemSize { get; set; }
        public bool Handled { get; set; }
    }

    public class ScrollStateChangedEventArgs : EventArgs
    {
        public ScrollStateChangedEventArgs(ScrollState scrollState) => ScrollState = scrollState;

        public ScrollState ScrollState { get; }
    }

    /// <summary>How items are laid out; a linear list unless a GridLayout is set.</summary>
    public abstract class LayoutBase : BindableObject
    {
    }

    public class LinearLayout : LayoutBase
    {
    }

    /// <summary>
    /// SpanCount is kept but ignored, as rows always stack in one column here; the Syncfusion list
    /// arranges items in SpanCount columns under a GridLayout.
    /// </summary>
    public class GridLayout : LayoutBase
    {
        public static readonly BindableProperty SpanCountProperty =
            BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(GridLayout), 2);

        public int SpanCount { get => (int)GetValue(SpanCountProperty); set => SetValue(SpanCountProperty, value); }
    }

    /// <summary>A Grid, as pages set Grid properties such as RowSpacing on the list itself.</summary>
    public class SfListView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView),
                propertyChanged: (b, o, n) => ((SfListView)b).itemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = templateProperty(nameof(ItemTemplate));
        public static readonly BindableProperty HeaderTemplateProperty = templateProperty(nameof(HeaderTemplate));
        public static readonly BindableProperty FooterTemplateProperty = templateProperty(nameof(FooterTemplate));
        public static readonly BindableProperty GroupHeaderTemplateProperty = templateProperty(nameof(GroupHeaderTemplate));
        public static readonly BindableProperty RightSwipeTemplateProperty =
            BindableProperty.Create(nameof(RightSwipeTemplate), typeof(DataTemplate), typeof(SfListView));
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(ItemsDataSource), typeof(SfListView),
                propertyChanged: (b, o, n) => ((SfListView)b).dataSourceChanged((ItemsDataSource)o, (ItemsDataSource)n));
        public static readonly BindableProperty LayoutManagerProperty =
            BindableProperty.Create(nameof(LayoutManager), typeof(LayoutBase), typeof(SfListView),
                defaultValueCreator: b => new LinearLayout(),
                propertyChanged: (b, o, n) => SetInheritedBindingContext((LayoutBase)n, ((SfListView)b).BindingContext));
        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single);
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay);
        public static readonly BindableProperty AllowGroupExpandCollapseProperty =
            BindableProperty.Create(nameof(AllowGroupExpandCollapse), typeof(bool), typeof(SfListView), false);
        /// <summary>
        /// The sticky settings change nothing here: the header and footer always sit at the start
        /// and end of the panel, while the Syncfusion list can pin them in place as it scrolls.
        /// </summary>
        public static readonly BindableProperty IsStickyHeaderProperty =
            BindableProperty.Create(nameof(IsStickyHeader), typeof(bool), typeof(SfListView), false);
        public static readonly BindableProperty IsStickyFooterProperty =
            BindableProperty.Create(nameof(IsStickyFooter), typeof(bool), typeof(SfListView), false);
        public static readonly BindableProperty StickyFooterPositionProperty =
            BindableProperty.Create(nameof(StickyFooterPosition), typeof(StickyPosition), typeof(SfListView), StickyPosition.Body);
        /// <summary>
        /// Not applied to any row here, unlike the Syncfusion list, which spaces each item by this
        /// thickness.
        /// </summary>
        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(Thickness), typeof(SfListView), default(Thickness));

        private readonly StackLayout _panel = new StackLayout { Spacing = 0 };
        private readonly List<object> _displayed = new List<object>();
        private ScrollState _scrollState = ScrollState.Idle;

        public SfListView()
        {
            Children.Add(_panel);
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }

        /// <summary>Kept for the swipe the pages define; nothing swipes here.</summary>
        public DataTemplate RightSwipeTemplate { get => (DataTemplate)GetValue(RightSwipeTemplateProperty); set => SetValue(RightSwipeTemplateProperty, value); }
        public ItemsDataSource DataSource { get => (ItemsDataSource)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public LayoutBase LayoutManager { get => (LayoutBase)GetValue(LayoutManagerProperty); set => SetValue(LayoutManagerProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool AllowGroupExpandCollapse { get => (bool)GetValue(AllowGroupExpandCollapseProperty); set => SetValue(AllowGroupExpandCollapseProperty, value); }
        public bool IsStickyHeader { get => (bool)GetValue(IsStickyHeaderProperty); set => SetValue(IsStickyHeaderProperty, value); }
        public bool IsStickyFooter { get => (bool)GetValue(IsStickyFooterProperty); set => SetValue(IsStickyFooterProperty, value); }
        public StickyPosition StickyFooterPosition { get => (StickyPosition)GetValue(StickyFooterPositionProperty); set => SetValue(StickyFooterPositionProperty, value); }
        public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }

        /// <summary>
        /// IsStickyGroupHeader, CachingStrategy and SelectionBackgroundColor are kept but have no
        /// effect here; the Syncfusion list pins group headers, reuses item views by the strategy
        /// and tints the selected item with the colour.
        /// </summary>
        public bool IsStickyGroupHeader { get; set; }
        public CachingStrategy CachingStrategy { get; set; }
        public Color SelectionBackgroundColor { get; set; }

        /// <summary>The items as shown, group results included, in order.</summary>
        internal IReadOnlyList<object> DisplayedItems => _displayed;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        /// <summary>Nothing is measured here, so no item asks for its size.</summary>
        public event EventHandler<QueryItemSizeEventArgs> QueryItemSize;

        /// <summary>Raised when the list has been given a new size, or has laid out its rows anew.</summary>
        public event EventHandler LayoutChanged;

        /// <summary>Brings a displayed item into view: nothing moves, but the scroll states are raised.</summary>
        public void ScrollTo(object item, ScrollToPosition position, bool animated)
        {
            if (!_displayed.Contains(item))
                return;
            setScrollState(ScrollState.Programmatic);
            setScrollState(ScrollState.Idle);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            LayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SetInheritedBindingContext(LayoutManager, BindingContext);
        }

        private static BindableProperty templateProperty(string name) =>
            BindableProperty.Create(name, typeof(DataTemplate), typeof(SfListView),
                propertyChanged: (b, o, n) => ((SfListView)b).rebuild());

        private void setScrollState(ScrollState state)
        {
            if (_scrollState == state)
                return;
            _scrollState = state;
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(state));
        }

        private void itemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= onCollectionChanged;
            if (DataSource != null)
            {
                DataSource.Source = newItems;
                return;
            }
            if (newItems is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += onCollectionChanged;
            rebuild();
        }

        private void dataSourceChanged(ItemsDataSource oldSource, ItemsDataSource newSource)
        {
            if (oldSource != null)
                oldSource.DisplayItemsChanged -= onDisplayItemsChanged;
            if (ItemsSource is INotifyCollectionChanged observable)
                observable.CollectionChanged -= onCollectionChanged;
            if (newSource == null)
            {
                itemsSourceChanged(null, ItemsSource);
                return;
            }
            newSource.DisplayItemsChanged += onDisplayItemsChanged;
            newSource.Source = ItemsSource;
        }

        private void onCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => rebuild();

        private void onDisplayItemsChanged(object sender, EventArgs e) => rebuild();

        /// <summary>
        /// Each rebuild makes a view for every displayed item, where the Syncfusion list only
        /// creates views for the rows in view.
        /// </summary>
        private void rebuild()
        {
            _panel.Children.Clear();
            _displayed.Clear();
            if (HeaderTemplate != null)
                _panel.Children.Add(inheritingView(HeaderTemplate));

            IEnumerable items = DataSource != null ? DataSource.DisplayItems : ItemsSource;
            if (items != null)
            {
                GroupResult group = null;
                foreach (var item in items)
                {
                    _displayed.Add(item);
                    if (item is GroupResult groupResult)
                    {
                        group = groupResult;
                        var headerView = GroupHeaderTemplate == null ? null : itemView(GroupHeaderTemplate, item, ItemType.GroupHeader, _displayed.Count - 1);
                        if (headerView != null)
                            _panel.Children.Add(headerView);
                        continue;
                    }
                    if (ItemTemplate == null)
                        continue;
                    var view = itemView(ItemTemplate, item, ItemType.Record, _displayed.Count - 1);
                    if (view == null)
                        continue;
                    if (group != null)
                    {
                        // The item shows while its group is expanded; a holder keeps the item's own IsVisible free.
                        var holder = new ContentView { Content = view };
                        holder.SetBinding(IsVisibleProperty, new Binding(nameof(GroupResult.IsExpand), source: group));
                        view = holder;
                    }
                    _panel.Children.Add(view);
                }
            }

            if (FooterTemplate != null)
                _panel.Children.Add(inheritingView(FooterTemplate));
            LayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        // Header and footer bind against the list's own BindingContext.
        private View inheritingView(DataTemplate template) => viewOf(template.CreateContent());

        private View itemView(DataTemplate template, object item, ItemType itemType, int position)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, this);
            if (template == null)
                return null;
            var content = template.CreateContent();
            if (content is Cell cell)
                cell.BindingContext = item;
            var view = viewOf(content);
            view.BindingContext = item;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => onItemTapped(item, itemType, position);
            view.GestureRecognizers.Add(tap);
            return view;
        }

        private static View viewOf(object content) =>
            content as View ?? (content as ViewCell)?.View
            ?? throw new InvalidOperationException("A list template must make a View or a ViewCell.");

        private void onItemTapped(object item, ItemType itemType, int position)
        {
            if (item is GroupResult group)
            {
                if (AllowGroupExpandCollapse)
                    group.IsExpand = !group.IsExpand;
            }
            else if (SelectionMode != SelectionMode.None)
            {
                SelectedItem = item;
            }
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item, itemType, position));
        }
    }
}
