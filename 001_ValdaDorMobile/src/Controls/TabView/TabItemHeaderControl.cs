/*
 * A tab header that stacks the icon label over a row holding the title and a counter. Each
 * bindable property writes straight into its private label. The counter label starts hidden and
 * only updateCounter shows it.
 */
using Xamarin.Forms;

namespace ValdaDor.Mobile.Controls.TabView
{
    /// <summary>
    /// A tab header: an icon over a title, with a counter beside the title when it is above zero.
    /// </summary>
    public class TabItemHeaderControl : StackLayout
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(TabItemHeaderControl), string.Empty,
                propertyChanged: (b, o, n) => ((TabItemHeaderControl)b)._title.Text = (string)n);

        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(string), typeof(TabItemHeaderControl), string.Empty,
                propertyChanged: (b, o, n) => ((TabItemHeaderControl)b)._icon.Text = (string)n);

        /// <summary>
        /// The default is 0, and the callback runs only on change, so the counter stays hidden
        /// until a non-zero value arrives.
        /// </summary>
        public static readonly BindableProperty CounterProperty =
            BindableProperty.Create(nameof(Counter), typeof(int), typeof(TabItemHeaderControl), 0,
                propertyChanged: (b, o, n) => ((TabItemHeaderControl)b).updateCounter((int)n));

        private readonly Label _icon = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private readonly Label _title = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private readonly Label _counter = new Label { IsVisible = false };

        public TabItemHeaderControl()
        {
            Spacing = 2;
            HorizontalOptions = LayoutOptions.Center;
            Children.Add(_icon);
            Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _title, _counter } });
        }

        private void updateCounter(int count)
        {
            // Counter 3 shows "(3)". Going back to 0 or below keeps the old text but hides the
            // label, so "(0)" is never visible.
            _counter.Text = $"({count})";
            _counter.IsVisible = count > 0;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public int Counter
        {
            get => (int)GetValue(CounterProperty);
            set => SetValue(CounterProperty, value);
        }
    }
}
