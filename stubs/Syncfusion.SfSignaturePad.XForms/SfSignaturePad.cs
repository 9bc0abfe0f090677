// Stands in for the signature pad of Syncfusion.SfSignaturePad.XForms: it keeps the strokes it is
// given (AddStroke does what a finger does on a phone) and raises StrokeCompleted for each; Save
// draws them with SkiaSharp onto an image of the pad's size and puts that PNG in ImageSource;
// Clear drops them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using Xamarin.Forms;

namespace Syncfusion.XForms.SignaturePad
{
    public class SfSignaturePad : View
    {
        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SfSignaturePad), Color.Black);
        public static readonly BindableProperty MaximumStrokeWidthProperty =
            BindableProperty.Create(nameof(MaximumStrokeWidth), typeof(double), typeof(SfSignaturePad), 6d);
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(SfSignaturePad), null, BindingMode.TwoWay);

        private readonly List<Point[]> _strokes = new List<Point[]>();

        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public double MaximumStrokeWidth { get => (double)GetValue(MaximumStrokeWidthProperty); set => SetValue(MaximumStrokeWidthProperty, value); }

        /// <summary>The image made by the last Save, as a PNG stream source; null before any save or after Clear.</summary>
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }

        public event EventHandler StrokeCompleted;

        /// <summary>Draws one stroke through the given points, in pad coordinates.</summary>
        public void AddStroke(IEnumerable<Point> points)
        {
            var stroke = points?.ToArray() ?? new Point[0];
            if (stroke.Length == 0)
                return;
            _strokes.Add(stroke);
            StrokeCompleted?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            _strokes.Clear();
            ImageSource = null;
        }

        /// <summary>Draws the strokes onto a PNG the size of the pad and sets ImageSource to it; with no strokes, ImageSource becomes null.</summary>
        public void Save()
        {
            if (_strokes.Count == 0)
            {
                ImageSource = null;
                return;
            }

            var png = render();
            ImageSource = ImageSource.FromStream(() => new MemoryStream(png));
        }

        private byte[] render()
        {
            var strokeWidth = (float)MaximumStrokeWidth;
            var allPoints = _strokes.SelectMany(s => s).ToList();
            var width = size(Width, WidthRequest, allPoints.Max(p => p.X) + strokeWidth);
            var height = size(Height, HeightRequest, allPoints.Max(p => p.Y) + strokeWidth);

            using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
            using (var paint = new SKPaint
                   {
                       Style = SKPaintStyle.Stroke,
                       Color = toSkia(StrokeColor, SKColors.Black),
                       StrokeWidth = strokeWidth,
                       StrokeCap = SKStrokeCap.Round,
                       StrokeJoin = SKStrokeJoin.Round,
                       IsAntialias = true
                   })
            {
                var canvas = surface.Canvas;
                canvas.Clear(toSkia(BackgroundColor, SKColors.Transparent));
                foreach (var stroke in _strokes)
                {
                    using (var path = new SKPath())
                    {
                        path.MoveTo((float)stroke[0].X, (float)stroke[0].Y);
                        foreach (var point in stroke.Skip(1))
                            path.LineTo((float)point.X, (float)point.Y);
                        if (stroke.Length == 1)
                            path.LineTo((float)stroke[0].X, (float)stroke[0].Y);
                        canvas.DrawPath(path, paint);
                    }
                }

                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                    return data.ToArray();
            }
        }

        // The laid-out size if there is one, else the requested size, else enough for the strokes.
        private static int size(double laidOut, double requested, double needed) =>
            (int)Math.Ceiling(laidOut > 0 ? laidOut : requested > 0 ? requested : Math.Max(1, needed));

        private static SKColor toSkia(Color color, SKColor fallback) =>
            color.IsDefault
                ? fallback
                : new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
    }
}
