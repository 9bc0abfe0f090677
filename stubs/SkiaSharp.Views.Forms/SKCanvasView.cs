// Stands in for SkiaSharp.Views.Forms' canvas view: whenever the view gets a size (or is told to
// redraw), it makes a SkiaSharp raster surface of that size and raises PaintSurface so its owner
// draws on it. The surface is kept in memory and never shown.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>Draws again: a surface of the view's size is made and handed to PaintSurface.</summary>
        public void InvalidateSurface()
        {
            var width = (int)Math.Ceiling(Width > 0 ? Width : WidthRequest);
            var height = (int)Math.Ceiling(Height > 0 ? Height : HeightRequest);
            if (width <= 0 || height <= 0)
                return;
            var info = new SKImageInfo(width, height);
            using (var surface = SKSurface.Create(info))
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }

    public static class Extensions
    {
        /// <summary>The same colour as a SkiaSharp colour; the default colour becomes transparent.</summary>
        public static SKColor ToSKColor(this Color color) =>
            color.IsDefault
                ? SKColors.Transparent
                : new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
    }
}
