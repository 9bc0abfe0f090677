// Stands in for the segmented control of Syncfusion.Buttons.XForms: it keeps its segments (the
// items of ItemsSource) and the selected index, and raises SelectionChanged when the selection
// moves. Nothing is drawn.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>A segment; the app's segment types derive from it.</summary>
    public class SfSegmentItem : BindableObject
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfSegmentItem));
        public static readonly BindableProperty IconFontProperty =
            BindableProperty.Create(nameof(IconFont), typeof(string), typeof(SfSegmentItem));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string IconFont { get => (string)GetValue(IconFontProperty); set => SetValue(IconFontProperty, value); }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(int index, object value)
        {
            Index = index;
            Value = value;
        }

        /// <summary>Index of the newly selected segment.</summary>
        public int Index { get; }

        /// <summary>The item behind the newly selected segment, if any.</summary>
        public object Value { get; }
    }

    public class SfSegmentedControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfSegmentedControl));
        public static readonly BindableProperty VisibleSegmentsCountProperty =
            BindableProperty.Create(nameof(VisibleSegmentsCount), typeof(int), typeof(SfSegmentedControl), 0);
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfSegmentedControl), -1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfSegmentedControl)b).onSelectedIndexChanged((int)n));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int VisibleSegmentsCount { get => (int)GetValue(VisibleSegmentsCountProperty); set => SetValue(VisibleSegmentsCountProperty, value); }

        /// <summary>Index of the selected segment; setting it is how a segment is chosen.</summary>
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        private void onSelectedIndexChanged(int index)
        {
            var value = ItemsSource?.Cast<object>().ElementAtOrDefault(index);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(index, value));
        }
    }
}
