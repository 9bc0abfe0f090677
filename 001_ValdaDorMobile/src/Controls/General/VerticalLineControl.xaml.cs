/*
 * Draws one vertical line, centred horizontally and running the full height of a SkiaSharp canvas
 * view. Its colour, width, dash pattern and dash offset come from four bindable properties. The
 * paint handler reads these values each time it runs, then clears the canvas and builds a new
 * paint and path from them.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerticalLineControl : SKCanvasView
    {
        public VerticalLineControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default colour is looked up from the resource dictionary once, when the static field
        /// is initialised, not separately for each instance.
        /// </summary>
        public static readonly BindableProperty StrokeColourProperty =
            BindableProperty.Create(nameof(StrokeColour),
                                    typeof(Color),
                                    typeof(VerticalLineControl),
                                    ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Grey50"));

        public Color StrokeColour
        {
            get { return (Color)GetValue(StrokeColourProperty); }
            set { SetValue(StrokeColourProperty, value); }
        }

        /// <summary>
        /// Used directly as the Skia stroke width, so it is measured in surface pixels; the default
        /// is 3.
        /// </summary>
        public static readonly BindableProperty StrokeThicknessProperty =
            BindableProperty.Create(nameof(StrokeThickness),
                                    typeof(float),
                                    typeof(VerticalLineControl),
                                    3f);

        public float StrokeThickness
        {
            get { return (float)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        /// <summary>
        /// The values alternate between on and off lengths for the dash effect. The default
        /// collection is created once and shared by every control that keeps it, so changing it in
        /// place affects all of them.
        /// </summary>
        public static readonly BindableProperty StrokeDashArrayProperty =
            BindableProperty.Create(nameof(StrokeDashArray),
                                    typeof(DoubleCollection),
                                    typeof(VerticalLineControl),
                                    new DoubleCollection() { 0, 0 });

        public DoubleCollection StrokeDashArray
        {
            get { return (DoubleCollection)GetValue(StrokeDashArrayProperty); }
            set { SetValue(StrokeDashArrayProperty, value); }
        }

        /// <summary>
        /// Offset into the dash pattern where drawing starts; the default is 20.
        /// </summary>
        public static readonly BindableProperty StrokeDashPhaseProperty =
            BindableProperty.Create(nameof(StrokeDashPhase),
                                    typeof(float),
                                    typeof(VerticalLineControl),
                                    20f);

        public float StrokeDashPhase
        {
            get { return (float)GetValue(StrokeDashPhaseProperty); }
            set { SetValue(StrokeDashPhaseProperty, value); }
        }

        /// <summary>
        /// Doubles from the dash collection are cast to floats, because Skia's dash effect takes a
        /// float array together with the phase.
        /// </summary>
        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            // Create line paint
            SKPaint paint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = StrokeColour.ToSKColor(),
                StrokeWidth = StrokeThickness,
                PathEffect = SKPathEffect.CreateDash(StrokeDashArray
                    .Select(x => (float)x)
                    .ToArray(), StrokeDashPhase)
            };

            // Create line path
            SKPath path = new SKPath();
            // Float division keeps an odd width centred; for example, a width of 5 pixels gives an
            // x of 2.5.
            path.MoveTo(info.Width / 2f, 0);
            path.LineTo(info.Width / 2f, info.Height);

            // Draw line
            canvas.DrawPath(path, paint);
        }
    }
}
