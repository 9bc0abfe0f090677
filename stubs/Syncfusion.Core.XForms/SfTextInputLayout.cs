// Stands in for the text input layout of Syncfusion.Core.XForms: a ContentView that holds the
// input view with its leading and trailing views, and keeps the hint, helper text, error text and
// error state that pages bind. Nothing is drawn around the input.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled,
        Outlined
    }

    public enum ViewPosition
    {
        Inside,
        Right
    }

    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty InputViewProperty = viewProperty(nameof(InputView));
        public static readonly BindableProperty LeadingViewProperty = viewProperty(nameof(LeadingView));
        public static readonly BindableProperty TrailingViewProperty = viewProperty(nameof(TrailingView));

        public static readonly BindableProperty HintProperty =
            BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout));
        public static readonly BindableProperty HelperTextProperty =
            BindableProperty.Create(nameof(HelperText), typeof(string), typeof(SfTextInputLayout));
        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(SfTextInputLayout));
        public static readonly BindableProperty HasErrorProperty =
            BindableProperty.Create(nameof(HasError), typeof(bool), typeof(SfTextInputLayout), false);
        public static readonly BindableProperty ShowHelperTextProperty =
            BindableProperty.Create(nameof(ShowHelperText), typeof(bool), typeof(SfTextInputLayout), true);
        public static readonly BindableProperty ShowCharCountProperty =
            BindableProperty.Create(nameof(ShowCharCount), typeof(bool), typeof(SfTextInputLayout), false);
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty =
            BindableProperty.Create(nameof(EnablePasswordVisibilityToggle), typeof(bool), typeof(SfTextInputLayout), false);
        public static readonly BindableProperty ContainerTypeProperty =
            BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Filled);
        public static readonly BindableProperty ContainerBackgroundColorProperty =
            BindableProperty.Create(nameof(ContainerBackgroundColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(SfTextInputLayout), 1d);
        public static readonly BindableProperty StrokeThicknessProperty =
            BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(SfTextInputLayout), 1d);
        public static readonly BindableProperty FocusedStrokeThicknessProperty =
            BindableProperty.Create(nameof(FocusedStrokeThickness), typeof(double), typeof(SfTextInputLayout), 2d);
        public static readonly BindableProperty HintLabelStyleProperty =
            BindableProperty.Create(nameof(HintLabelStyle), typeof(Style), typeof(SfTextInputLayout));
        public static readonly BindableProperty LeadingViewPositionProperty =
            BindableProperty.Create(nameof(LeadingViewPosition), typeof(ViewPosition), typeof(SfTextInputLayout), ViewPosition.Inside);

        private readonly StackLayout _row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };

        public SfTextInputLayout()
        {
            Content = _row;
        }

        /// <summary>The entry, editor or picker that takes the input (the XAML content).</summary>
        public View InputView { get => (View)GetValue(InputViewProperty); set => SetValue(InputViewProperty, value); }
        public View LeadingView { get => (View)GetValue(LeadingViewProperty); set => SetValue(LeadingViewProperty, value); }
        public View TrailingView { get => (View)GetValue(TrailingViewProperty); set => SetValue(TrailingViewProperty, value); }
        public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
        public string HelperText { get => (string)GetValue(HelperTextProperty); set => SetValue(HelperTextProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        /// <summary>
        /// HasError is only kept here. The Syncfusion layout shows ErrorText in place of the helper
        /// text while it is true.
        /// </summary>
        public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
        public bool ShowHelperText { get => (bool)GetValue(ShowHelperTextProperty); set => SetValue(ShowHelperTextProperty, value); }
        /// <summary>
        /// Only kept here. The Syncfusion layout shows a count of the characters typed below the
        /// input when this is true.
        /// </summary>
        public bool ShowCharCount { get => (bool)GetValue(ShowCharCountProperty); set => SetValue(ShowCharCountProperty, value); }
        /// <summary>
        /// Only kept here, and the input's IsPassword is never changed. The Syncfusion layout adds
        /// an icon that switches a password entry between hidden and shown text.
        /// </summary>
        public bool EnablePasswordVisibilityToggle { get => (bool)GetValue(EnablePasswordVisibilityToggleProperty); set => SetValue(EnablePasswordVisibilityToggleProperty, value); }
        public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
        public Color ContainerBackgroundColor { get => (Color)GetValue(ContainerBackgroundColorProperty); set => SetValue(ContainerBackgroundColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderThickness { get => (double)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public double FocusedStrokeThickness { get => (double)GetValue(FocusedStrokeThicknessProperty); set => SetValue(FocusedStrokeThicknessProperty, value); }
        public Style HintLabelStyle { get => (Style)GetValue(HintLabelStyleProperty); set => SetValue(HintLabelStyleProperty, value); }
        public ViewPosition LeadingViewPosition { get => (ViewPosition)GetValue(LeadingViewPositionProperty); set => SetValue(LeadingViewPositionProperty, value); }

        private static BindableProperty viewProperty(string name) =>
            BindableProperty.Create(name, typeof(View), typeof(SfTextInputLayout),
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).arrange());

        // Lays the parts out in one row, leading view first unless it is placed on the right.
        private void arrange()
        {
            _row.Children.Clear();
            var leadingRight = LeadingViewPosition == ViewPosition.Right;
            if (LeadingView != null && !leadingRight) _row.Children.Add(LeadingView);
            if (InputView != null) _row.Children.Add(InputView);
            if (LeadingView != null && leadingRight) _row.Children.Add(LeadingView);
            if (TrailingView != null) _row.Children.Add(TrailingView);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == LeadingViewPositionProperty.PropertyName)
                arrange();
        }
    }
}
