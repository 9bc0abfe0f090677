// Stands in for the image editor of Syncfusion.SfImageEditor.XForms: a view that holds the image
// to edit, its toolbar settings and which toolbar items show. Save() hands the image's stream to
// ImageSaving handlers. No editing tools are drawn or applied.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Syncfusion.SfImageEditor.XForms
{
    public class ImageSavingEventArgs : CancelEventArgs
    {
        public ImageSavingEventArgs(Stream stream) => Stream = stream;

        /// <summary>The image as it is saved.</summary>
        public Stream Stream { get; }
    }

    public class ToolbarSettings
    {
        public Color BackgroundColor { get; set; }
        public Color BorderColor { get; set; }
        public Color TextColor { get; set; }
        public bool IsDeleteButtonVisible { get; set; }
    }

    public class SfImageEditor : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(SfImageEditor));

        private readonly HashSet<string> _hiddenToolbarItems = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public ToolbarSettings ToolbarSettings { get; set; } = new ToolbarSettings();

        /// <summary>Raised by Save with the image; a handler that sets Cancel keeps the editor from saving it itself.</summary>
        public event EventHandler<ImageSavingEventArgs> ImageSaving;

        /// <summary>Shows or hides the named toolbar items, given as a comma-separated list.</summary>
        public void SetToolbarItemVisibility(string itemNames, bool isVisible)
        {
            foreach (var name in (itemNames ?? string.Empty).Split(','))
            {
                var trimmed = name.Trim();
                if (trimmed.Length == 0) continue;
                if (isVisible) _hiddenToolbarItems.Remove(trimmed);
                else _hiddenToolbarItems.Add(trimmed);
            }
        }

        /// <summary>Reads the image from Source and offers it to the ImageSaving handlers.</summary>
        public async Task Save()
        {
            var stream = await openSource(Source);
            if (stream == null)
                return;
            ImageSaving?.Invoke(this, new ImageSavingEventArgs(stream));
        }

        private static async Task<Stream> openSource(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file when File.Exists(file.File):
                    return File.OpenRead(file.File);
                case StreamImageSource streamSource when streamSource.Stream != null:
                    return await streamSource.Stream(CancellationToken.None);
                default:
                    return null;
            }
        }
    }
}
