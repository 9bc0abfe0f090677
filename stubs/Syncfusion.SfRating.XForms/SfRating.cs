// Stands in for the rating control of Syncfusion.SfRating.XForms: it keeps the rated value (bound
// two-way by the feedback page), the number, size and spacing of its items, the precision and the
// colours of rated and unrated items. Nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.SfRating.XForms
{
    public enum Precision
    {
        Standard,
        Half
    }

    /// <summary>
    /// Only None is defined here; the real enum also has placements at which the rating shows a
    /// tooltip.
    /// </summary>
    public enum TooltipPlacement
    {
        None
    }

    /// <summary>
    /// The rated and unrated colours and stroke widths are only kept as values; nothing here paints
    /// items with them, unlike the real control.
    /// </summary>
    public class SfRatingSettings : BindableObject
    {
        public static readonly BindableProperty RatedFillProperty =
            BindableProperty.Create(nameof(RatedFill), typeof(Color), typeof(SfRatingSettings), Color.Default);
        public static readonly BindableProperty RatedStrokeProperty =
            BindableProperty.Create(nameof(RatedStroke), typeof(Color), typeof(SfRatingSettings), Color.Default);
        public static readonly BindableProperty RatedStrokeWidthProperty =
            BindableProperty.Create(nameof(RatedStrokeWidth), typeof(double), typeof(SfRatingSettings), 1d);
        public static readonly BindableProperty UnRatedFillProperty =
            BindableProperty.Create(nameof(UnRatedFill), typeof(Color), typeof(SfRatingSettings), Color.Default);
        public static readonly BindableProperty UnRatedStrokeProperty =
            BindableProperty.Create(nameof(UnRatedStroke), typeof(Color), typeof(SfRatingSettings), Color.Default);
        public static readonly BindableProperty UnRatedStrokeWidthProperty =
            BindableProperty.Create(nameof(UnRatedStrokeWidth), typeof(double), typeof(SfRatingSettings), 1d);

        public Color RatedFill { get => (Color)GetValue(RatedFillProperty); set => SetValue(RatedFillProperty, value); }
        public Color RatedStroke { get => (Color)GetValue(RatedStrokeProperty); set => SetValue(RatedStrokeProperty, value); }
        public double RatedStrokeWidth { get => (double)GetValue(RatedStrokeWidthProperty); set => SetValue(RatedStrokeWidthProperty, value); }
        public Color UnRatedFill { get => (Color)GetValue(UnRatedFillProperty); set => SetValue(UnRatedFillProperty, value); }
        public Color UnRatedStroke { get => (Color)GetValue(UnRatedStrokeProperty); set => SetValue(UnRatedStrokeProperty, value); }
        public double UnRatedStrokeWidth { get => (double)GetValue(UnRatedStrokeWidthProperty); set => SetValue(UnRatedStrokeWidthProperty, value); }
    }

    public class SfRating : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRating), 0d, BindingMode.TwoWay);
        public static readonly BindableProperty ItemCountProperty =
            BindableProperty.Create(nameof(ItemCount), typeof(int), typeof(SfRating), 5);
        /// <summary>
        /// ItemSize, ItemSpacing and Precision are only stored; nothing here measures, lays out or
        /// snaps items with them.
        /// </summary>
        public static readonly BindableProperty ItemSizeProperty =
            BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfRating), 0d);
        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(SfRating), 0d);
        public static readonly BindableProperty PrecisionProperty =
            BindableProperty.Create(nameof(Precision), typeof(Precision), typeof(SfRating), Precision.Standard);
        public static readonly BindableProperty TooltipPlacementProperty =
            BindableProperty.Create(nameof(TooltipPlacement), typeof(TooltipPlacement), typeof(SfRating), TooltipPlacement.None);
        public static readonly BindableProperty RatingSettingsProperty =
            BindableProperty.Create(nameof(RatingSettings), typeof(SfRatingSettings), typeof(SfRating),
                propertyChanged: (b, o, n) => { if (n != null) SetInheritedBindingContext((SfRatingSettings)n, b.BindingContext); });

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public int ItemCount { get => (int)GetValue(ItemCountProperty); set => SetValue(ItemCountProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public Precision Precision { get => (Precision)GetValue(PrecisionProperty); set => SetValue(PrecisionProperty, value); }
        public TooltipPlacement TooltipPlacement { get => (TooltipPlacement)GetValue(TooltipPlacementProperty); set => SetValue(TooltipPlacementProperty, value); }
        public SfRatingSettings RatingSettings { get => (SfRatingSettings)GetValue(RatingSettingsProperty); set => SetValue(RatingSettingsProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (RatingSettings != null)
                SetInheritedBindingContext(RatingSettings, BindingContext);
        }
    }
}
