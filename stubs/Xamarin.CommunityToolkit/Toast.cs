// Stands in for the toast of Xamarin.CommunityToolkit: DisplayToastAsync says on the console what
// toast was shown and finishes once its duration has passed. Nothing is drawn.
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class MessageOptions
    {
        public string Message { get; set; }
        public Color Foreground { get; set; } = Color.Default;
        public Thickness Padding { get; set; }
    }

    public class ToastOptions
    {
        public MessageOptions MessageOptions { get; set; } = new MessageOptions();
        public Color BackgroundColor { get; set; } = Color.Default;
        public Thickness CornerRadius { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3);
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtensions
    {
        public static Task DisplayToastAsync(this VisualElement element, ToastOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));
            Console.WriteLine($"Toast shown: {options.MessageOptions?.Message}");
            return Task.Delay(options.Duration);
        }
    }
}
