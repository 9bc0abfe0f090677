// Stands in for the badge view of Syncfusion.SfBadgeView.XForms: a ContentView with the badge
// text and badge settings the pages bind. Nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    /// <summary>
    /// Only two positions are declared here. The Syncfusion badge view also offers TopLeft and
    /// BottomRight.
    /// </summary>
    public enum BadgePosition
    {
        TopRight,
        BottomLeft
    }

    /// <summary>
    /// Only two types are declared here. The Syncfusion badge view has further coloured types, such
    /// as Success, Warning and Error.
    /// </summary>
    public enum BadgeType
    {
        None,
        Primary
    }

    /// <summary>How the badge looks; its values bind against the badge view's BindingContext.</summary>
    public class BadgeSetting : BindableObject
    {
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(BadgeSetting), Color.Default);
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BadgeSetting), Color.Default);
        public static readonly BindableProperty BadgePositionProperty =
            BindableProperty.Create(nameof(BadgePosition), typeof(BadgePosition), typeof(BadgeSetting), BadgePosition.TopRight);
        public static readonly BindableProperty BadgeTypeProperty =
            BindableProperty.Create(nameof(BadgeType), typeof(BadgeType), typeof(BadgeSetting), BadgeType.Primary);
        public static readonly BindableProperty FontAttributesProperty =
            BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(BadgeSetting), FontAttributes.None);
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(BadgeSetting), 12d);
        public static readonly BindableProperty TextPaddingProperty =
            BindableProperty.Create(nameof(TextPadding), typeof(Thickness), typeof(BadgeSetting), default(Thickness));

        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public BadgePosition BadgePosition { get => (BadgePosition)GetValue(BadgePositionProperty); set => SetValue(BadgePositionProperty, value); }
        public BadgeType BadgeType { get => (BadgeType)GetValue(BadgeTypeProperty); set => SetValue(BadgeTypeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Thickness TextPadding { get => (Thickness)GetValue(TextPaddingProperty); set => SetValue(TextPaddingProperty, value); }
    }

    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(SfBadgeView));
        public static readonly BindableProperty BadgeSettingsProperty =
            BindableProperty.Create(nameof(BadgeSettings), typeof(BadgeSetting), typeof(SfBadgeView),
                defaultValueCreator: b => new BadgeSetting(),
                propertyChanged: (b, o, n) => SetInheritedBindingContext((BadgeSetting)n, ((SfBadgeView)b).BindingContext));

        public string BadgeText { get => (string)GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }
        public BadgeSetting BadgeSettings { get => (BadgeSetting)GetValue(BadgeSettingsProperty); set => SetValue(BadgeSettingsProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SetInheritedBindingContext(BadgeSettings, BindingContext);
        }
    }
}
