// Stands in for the border of Syncfusion.Core.XForms: a ContentView that keeps the border, corner,
// dash and shadow settings the pages set. Nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfBorder), Color.Default);
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfBorder), 1d);
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(SfBorder), default(Thickness));

        /// <summary>
        /// Radius of each corner. The pages give it as one number, as four numbers, or through an
        /// OnPlatform of Thickness, and also set it on other views as an attached property.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached(nameof(CornerRadius), typeof(Thickness), typeof(SfBorder), default(Thickness));
        /// <summary>Lengths of the dashes and gaps of a dashed border; null for a solid one.</summary>
        public static readonly BindableProperty DashArrayProperty =
            BindableProperty.Create(nameof(DashArray), typeof(double[]), typeof(SfBorder));
        public static readonly BindableProperty HasShadowProperty =
            BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(SfBorder), false);
        public static readonly BindableProperty ShadowColorProperty =
            BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(SfBorder), Color.Default);

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double[] DashArray { get => (double[])GetValue(DashArrayProperty); set => SetValue(DashArrayProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public Color ShadowColor { get => (Color)GetValue(ShadowColorProperty); set => SetValue(ShadowColorProperty, value); }

        public static Thickness GetCornerRadius(BindableObject view) => (Thickness)view.GetValue(CornerRadiusProperty);
        public static void SetCornerRadius(BindableObject view, Thickness value) => view.SetValue(CornerRadiusProperty, value);
    }
}
