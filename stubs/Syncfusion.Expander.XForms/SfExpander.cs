// Stands in for the expander of Syncfusion.Expander.XForms: a header and a content view; a tap on
// the header shows or hides the content, which starts hidden. The size mode, icon position and
// colours the pages set are kept. Nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.Expander
{
    public enum DynamicSizeMode
    {
        None,
        Both
    }

    public enum IconPosition
    {
        Start,
        End
    }

    public class SfExpander : ContentView
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(SfExpander),
                propertyChanged: (b, o, n) => ((SfExpander)b)._header.Content = (View)n);
        public static new readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(SfExpander),
                propertyChanged: (b, o, n) => ((SfExpander)b)._content.Content = (View)n);
        public static readonly BindableProperty DynamicSizeModeProperty =
            BindableProperty.Create(nameof(DynamicSizeMode), typeof(DynamicSizeMode), typeof(SfExpander), DynamicSizeMode.None);
        public static readonly BindableProperty HeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(SfExpander), Color.Default,
                propertyChanged: (b, o, n) => ((SfExpander)b)._header.BackgroundColor = (Color)n);
        public static readonly BindableProperty HeaderIconPositionProperty =
            BindableProperty.Create(nameof(HeaderIconPosition), typeof(IconPosition), typeof(SfExpander), IconPosition.Start);
        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(SfExpander), Color.Default);

        private readonly ContentView _header = new ContentView();
        private readonly ContentView _content = new ContentView { IsVisible = false };

        public SfExpander()
        {
            var tap = new TapGestureRecognizer();
            // The content is shown or hidden at once here. The Syncfusion expander animates the
            // change and raises its expanding and collapsing events around it.
            tap.Tapped += (s, e) => _content.IsVisible = !_content.IsVisible;
            _header.GestureRecognizers.Add(tap);
            base.Content = new StackLayout { Spacing = 0, Children = { _header, _content } };
        }

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public new View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public DynamicSizeMode DynamicSizeMode { get => (DynamicSizeMode)GetValue(DynamicSizeModeProperty); set => SetValue(DynamicSizeModeProperty, value); }
        public Color HeaderBackgroundColor { get => (Color)GetValue(HeaderBackgroundColorProperty); set => SetValue(HeaderBackgroundColorProperty, value); }
        public IconPosition HeaderIconPosition { get => (IconPosition)GetValue(HeaderIconPositionProperty); set => SetValue(HeaderIconPositionProperty, value); }
        public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
    }
}
