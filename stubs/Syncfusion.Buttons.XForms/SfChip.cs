// Stands in for the chips of Syncfusion.Buttons.XForms: a chip is a button with a text for its
// checked state that raises Tapped when tapped or clicked, and a chip group lays out one chip per
// item of its ItemsSource in its chip layout. Nothing is drawn.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// This stub has only Input and Action. Syncfusion's chip type also has Choice and Filter.
    /// </summary>
    public enum SfChipsType
    {
        Input,
        Action
    }

    public class SfChip : SfButton
    {
        public static readonly BindableProperty CheckedTextProperty =
            BindableProperty.Create(nameof(CheckedText), typeof(string), typeof(SfChip));

        public SfChip()
        {
            var tap = new TapGestureRecognizer { CommandParameter = this };
            tap.Tapped += (s, e) => Tapped?.Invoke(this, (TappedEventArgs)e);
            GestureRecognizers.Add(tap);
            Clicked += (s, e) => Tapped?.Invoke(this, new TappedEventArgs(this));
        }

        /// <summary>Raised when the chip is tapped or clicked; the event's Parameter is the chip.</summary>
        public event System.EventHandler<TappedEventArgs> Tapped;

        public string CheckedText { get => (string)GetValue(CheckedTextProperty); set => SetValue(CheckedTextProperty, value); }
    }

    public class SfChipGroup : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfChipGroup),
                propertyChanged: (b, o, n) => ((SfChipGroup)b).itemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(SfChipGroup),
                propertyChanged: (b, o, n) => ((SfChipGroup)b).generateChips());
        /// <summary>
        /// Type is only stored here, and the chips made below do not depend on it. In Syncfusion,
        /// the type decides how chips behave, for example Input chips show a close button.
        /// </summary>
        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create(nameof(Type), typeof(SfChipsType), typeof(SfChipGroup), SfChipsType.Input);
        public static readonly BindableProperty ChipLayoutProperty =
            BindableProperty.Create(nameof(ChipLayout), typeof(Layout<View>), typeof(SfChipGroup),
                propertyChanged: (b, o, n) => ((SfChipGroup)b).generateChips());

        public SfChipGroup()
        {
            ChipLayout = new FlexLayout { Wrap = FlexWrap.Wrap };
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public SfChipsType Type { get => (SfChipsType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }

        /// <summary>The layout that holds the chips, one per item.</summary>
        public Layout<View> ChipLayout { get => (Layout<View>)GetValue(ChipLayoutProperty); set => SetValue(ChipLayoutProperty, value); }

        private void itemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= onCollectionChanged;
            if (newItems is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += onCollectionChanged;
            generateChips();
        }

        private void onCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => generateChips();

        private void generateChips()
        {
            var layout = ChipLayout;
            if (layout == null)
                return;
            Content = layout;
            layout.Children.Clear();
            if (ItemsSource == null)
                return;
            foreach (var item in ItemsSource)
                layout.Children.Add(new SfChip { BindingContext = item, Text = displayText(item) });
        }

        private string displayText(object item)
        {
            if (item == null)
                return null;
            var property = string.IsNullOrEmpty(DisplayMemberPath) ? null : item.GetType().GetProperty(DisplayMemberPath);
            return (property != null ? property.GetValue(item) : item)?.ToString();
        }
    }
}
