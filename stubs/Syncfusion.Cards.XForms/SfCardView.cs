// Stands in for the card view of Syncfusion.Cards.XForms: a ContentView that keeps the border,
// shadow and indicator settings the pages set. Nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.Cards
{
    /// <summary>
    /// This stub only keeps these values. Syncfusion's card view can also be swiped to dismiss,
    /// which this stub does not support.
    /// </summary>
    public class SfCardView : ContentView
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfCardView), Color.Default);
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfCardView), 0d);
        public static readonly BindableProperty HasShadowProperty =
            BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(SfCardView), true);
        public static readonly BindableProperty IndicatorColorProperty =
            BindableProperty.Create(nameof(IndicatorColor), typeof(Color), typeof(SfCardView), Color.Default);

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public Color IndicatorColor { get => (Color)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }
    }
}
