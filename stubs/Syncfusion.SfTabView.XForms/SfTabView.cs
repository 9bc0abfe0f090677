// Stands in for the tab view of Syncfusion.SfTabView.XForms: a ContentView that holds its tab
// items, each with a title, a header view and content, and an optional centre button view. All
// tabs are kept in the tree at once; nothing is drawn.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public enum OverflowMode
    {
        Scroll,
        CenterButton
    }

    public class TabItemCollection : ObservableCollection<SfTabItem>
    {
    }

    public class SfTabItem : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem));
        public static readonly BindableProperty HeaderContentProperty =
            BindableProperty.Create(nameof(HeaderContent), typeof(View), typeof(SfTabItem),
                propertyChanged: (b, o, n) => ((SfTabItem)b).adopt((View)o, (View)n));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        /// <summary>The view shown in the tab's header; it binds against the tab's BindingContext.</summary>
        public View HeaderContent { get => (View)GetValue(HeaderContentProperty); set => SetValue(HeaderContentProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (HeaderContent != null)
                SetInheritedBindingContext(HeaderContent, BindingContext);
        }

        private void adopt(View oldHeader, View newHeader)
        {
            if (oldHeader != null)
                oldHeader.Parent = null;
            if (newHeader == null)
                return;
            newHeader.Parent = this;
            SetInheritedBindingContext(newHeader, BindingContext);
        }
    }

    [ContentProperty(nameof(Items))]
    public class SfTabView : ContentView
    {
        public static readonly BindableProperty CenterButtonViewProperty =
            BindableProperty.Create(nameof(CenterButtonView), typeof(View), typeof(SfTabView),
                propertyChanged: (b, o, n) => ((SfTabView)b).arrange());
        public static readonly BindableProperty OverflowModeProperty =
            BindableProperty.Create(nameof(OverflowMode), typeof(OverflowMode), typeof(SfTabView), OverflowMode.Scroll);
        public static readonly BindableProperty VisibleHeaderCountProperty =
            BindableProperty.Create(nameof(VisibleHeaderCount), typeof(int), typeof(SfTabView), 0);
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay);

        private readonly StackLayout _panel = new StackLayout();

        public SfTabView()
        {
            Items = new TabItemCollection();
            Content = _panel;
        }

        private TabItemCollection _items;

        /// <summary>The tabs; a page may hand in a whole new collection.</summary>
        public TabItemCollection Items
        {
            get => _items;
            set
            {
                if (_items != null)
                    _items.CollectionChanged -= itemsChanged;
                _items = value;
                _items.CollectionChanged += itemsChanged;
                arrange();
            }
        }

        private void itemsChanged(object sender, NotifyCollectionChangedEventArgs e) => arrange();

        /// <summary>The view in the centre slot of the tab bar, used while OverflowMode is CenterButton.</summary>
        public View CenterButtonView { get => (View)GetValue(CenterButtonViewProperty); set => SetValue(CenterButtonViewProperty, value); }
        public OverflowMode OverflowMode { get => (OverflowMode)GetValue(OverflowModeProperty); set => SetValue(OverflowModeProperty, value); }
        public int VisibleHeaderCount { get => (int)GetValue(VisibleHeaderCountProperty); set => SetValue(VisibleHeaderCountProperty, value); }

        /// <summary>The tab on show; every tab's content stays in the panel.</summary>
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        private void arrange()
        {
            _panel.Children.Clear();
            if (CenterButtonView != null)
                _panel.Children.Add(CenterButtonView);
            foreach (var item in Items)
                _panel.Children.Add(item);
        }
    }
}
