/*
 * A view cell that holds margin, padding and layout options itself and copies them onto its View
 * through applyLayout. applyLayout runs when one of those four properties changes and when View is
 * replaced, so values set before or after View is assigned both reach it. SelectionColor is only
 * stored, with no callback.
 */
using Xamarin.Forms;

namespace ValdaDor.Mobile.Controls.Table
{
    /// <summary>
    /// A view cell that lays out its view with a margin, padding and options, and shows a
    /// selection colour.
    /// </summary>
    public class CustomViewCell : ViewCell
    {
        public static readonly BindableProperty MarginProperty =
            BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(CustomViewCell), default(Thickness), propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(CustomViewCell), default(Thickness), propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty HorizontalOptionsProperty =
            BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(CustomViewCell), LayoutOptions.Fill, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty VerticalOptionsProperty =
            BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(CustomViewCell), LayoutOptions.Fill, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty SelectionColorProperty =
            BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(CustomViewCell), Color.Default);

        public Thickness Margin
        {
            get => (Thickness)GetValue(MarginProperty);
            set => SetValue(MarginProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public LayoutOptions HorizontalOptions
        {
            get => (LayoutOptions)GetValue(HorizontalOptionsProperty);
            set => SetValue(HorizontalOptionsProperty, value);
        }

        public LayoutOptions VerticalOptions
        {
            get => (LayoutOptions)GetValue(VerticalOptionsProperty);
            set => SetValue(VerticalOptionsProperty, value);
        }

        public Color SelectionColor
        {
            get => (Color)GetValue(SelectionColorProperty);
            set => SetValue(SelectionColorProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // View is a plain property that raises a change named "View". Without this check,
            // values set before View was assigned would never be copied onto it.
            if (propertyName == nameof(View))
                applyLayout();
        }

        private static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CustomViewCell)bindable).applyLayout();
        }

        private void applyLayout()
        {
            // With no view yet, the values stay on the cell and are applied once View is set.
            if (View == null)
                return;

            View.Margin = Margin;
            View.HorizontalOptions = HorizontalOptions;
            View.VerticalOptions = VerticalOptions;
            // Only Layout subclasses have Padding. A Label as View gets margin and options, but
            // the padding is ignored.
            if (View is Layout layout)
                layout.Padding = Padding;
        }
    }
}
