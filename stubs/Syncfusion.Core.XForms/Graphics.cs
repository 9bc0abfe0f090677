// Stands in for the gradient view and brushes of Syncfusion.Core.XForms. The brush and its stops
// are the Xamarin.Forms gradient types, so code that builds a GradientStopCollection of these
// stops works unchanged. Nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.Graphics
{
    public class SfLinearGradientBrush : LinearGradientBrush
    {
    }

    public class SfGradientStop : GradientStop
    {
        /// <summary>Where the stop sits along the gradient, from 0 to 1.</summary>
        public new double Offset { get => base.Offset; set => base.Offset = (float)value; }
    }

    public class SfGradientView : View
    {
        public static readonly BindableProperty BackgroundBrushProperty =
            BindableProperty.Create(nameof(BackgroundBrush), typeof(Brush), typeof(SfGradientView),
                propertyChanged: (b, o, n) => ((SfGradientView)b).shareBindingContext());

        /// <summary>The brush that fills the view; its stops bind against the view's BindingContext.</summary>
        public Brush BackgroundBrush { get => (Brush)GetValue(BackgroundBrushProperty); set => SetValue(BackgroundBrushProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            shareBindingContext();
        }

        private void shareBindingContext()
        {
            if (BackgroundBrush != null)
                SetInheritedBindingContext(BackgroundBrush, BindingContext);
        }
    }
}
