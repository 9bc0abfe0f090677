// Stands in for the rotator of Syncfusion.SfRotator.XForms: a ContentView that makes one view per
// item of ItemsSource from ItemTemplate (or its selector). All items are laid in one row; nothing
// rotates or is drawn.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfRotator.XForms
{
    public class SfRotator : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfRotator),
                propertyChanged: (b, o, n) => ((SfRotator)b).itemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfRotator),
                propertyChanged: (b, o, n) => ((SfRotator)b).rebuild());

        private readonly StackLayout _row = new StackLayout { Orientation = StackOrientation.Horizontal };

        public SfRotator()
        {
            Content = _row;
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        private void itemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= onCollectionChanged;
            if (newItems is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += onCollectionChanged;
            rebuild();
        }

        private void onCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => rebuild();

        private void rebuild()
        {
            _row.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null)
                    continue;
                view.BindingContext = item;
                _row.Children.Add(view);
            }
        }
    }
}
