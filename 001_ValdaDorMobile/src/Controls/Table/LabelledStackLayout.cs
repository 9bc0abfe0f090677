/*
 * A stack layout whose constructor adds a label and a border line as its first two children, so
 * views added afterwards, for example in markup, follow them. Each bindable property writes
 * straight into the label or the border.
 */
using Xamarin.Forms;

namespace ValdaDor.Mobile.Controls.Table
{
    /// <summary>
    /// A stack layout headed by a label and its border line; the views it holds follow them.
    /// </summary>
    public class LabelledStackLayout : StackLayout
    {
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(LabelledStackLayout), string.Empty,
                propertyChanged: (b, o, n) => ((LabelledStackLayout)b)._label.Text = (string)n);

        public static readonly BindableProperty LabelPositionProperty =
            BindableProperty.Create(nameof(LabelPosition), typeof(Thickness), typeof(LabelledStackLayout), default(Thickness),
                propertyChanged: (b, o, n) => ((LabelledStackLayout)b)._label.Margin = (Thickness)n);

        /// <summary>
        /// The default is 0 and the border also starts at height 0, so no line shows until
        /// BorderHeight is set. Setting 1, for example, gives a one-unit line.
        /// </summary>
        public static readonly BindableProperty BorderHeightProperty =
            BindableProperty.Create(nameof(BorderHeight), typeof(double), typeof(LabelledStackLayout), 0d,
                propertyChanged: (b, o, n) => ((LabelledStackLayout)b)._border.HeightRequest = (double)n);

        /// <summary>
        /// The default of -1 is Xamarin's value for no width request, so the border takes the width
        /// the stack gives it. An explicit value fixes its width instead.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(LabelledStackLayout), -1d,
                propertyChanged: (b, o, n) => ((LabelledStackLayout)b)._border.WidthRequest = (double)n);

        /// <summary>
        /// The border's margin is its only means of position inside the stack, just as
        /// LabelPosition is for the label.
        /// </summary>
        public static readonly BindableProperty BorderPositionProperty =
            BindableProperty.Create(nameof(BorderPosition), typeof(Thickness), typeof(LabelledStackLayout), default(Thickness),
                propertyChanged: (b, o, n) => ((LabelledStackLayout)b)._border.Margin = (Thickness)n);

        private readonly Label _label = new Label();
        private readonly BoxView _border = new BoxView { HeightRequest = 0, Color = Color.LightGray };

        public LabelledStackLayout()
        {
            Children.Add(_label);
            Children.Add(_border);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public Thickness LabelPosition
        {
            get => (Thickness)GetValue(LabelPositionProperty);
            set => SetValue(LabelPositionProperty, value);
        }

        public double BorderHeight
        {
            get => (double)GetValue(BorderHeightProperty);
            set => SetValue(BorderHeightProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public Thickness BorderPosition
        {
            get => (Thickness)GetValue(BorderPositionProperty);
            set => SetValue(BorderPositionProperty, value);
        }
    }
}
