/*
 * Builds the carousel template for document attachments. Each item becomes a padded grid holding a
 * centred stack: a looping Lottie animation, a fixed title, the item's name bound from its data,
 * and a hint line. Label styles come from GetStyle, which checks the control's own resources
 * before the application's.
 */
using Lottie.Forms;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.Attachment
{
    public partial class AttachmentCarouselControl : ContentView
    {
        private void Image_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void ImageCarousel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        private DataTemplate CreateDocumentAttachmentTemplate()
        {
            // The factory lambda runs each time the carousel needs a view, so every item gets its
            // own grid and controls rather than sharing one instance.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(10)
                };

                var stackLayout = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(30),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // The animation is loaded from a bundled JSON asset, starts on its own and loops
                // indefinitely, at a fixed size of 100 by 100.
                var animationView = new AnimationView
                {
                    Animation = "attachmentdocument.json",
                    AutoPlay = true,
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.Center,
                    RepeatMode = RepeatMode.Infinite,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 100
                };
                stackLayout.Children.Add(animationView);

                var titleLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = GetStyle("ValdaDor.Mobile.Controls.Label.Paragraph.Bold"),
                    Text = "Document Attached",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                stackLayout.Children.Add(titleLabel);

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Style = GetStyle("ValdaDor.Mobile.Controls.Label.SmallParagraph.Light")
                };
                // The path is resolved against the item's BindingContext, so the bound attachment
                // must expose CleanName; if it does not, the label stays empty.
                nameLabel.SetBinding(Label.TextProperty, "CleanName");
                stackLayout.Children.Add(nameLabel);

                var hintLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = GetStyle("ValdaDor.Mobile.Controls.Label.SmallParagraph"),
                    Text = "Tap to Update or View",
                    VerticalTextAlignment = TextAlignment.Center
                };
                stackLayout.Children.Add(hintLabel);

                grid.Children.Add(stackLayout);
                return grid;
            });
        }

        /// <summary>
        /// A key defined in the control's own Resources wins over the same key in
        /// Application.Current.Resources.
        /// </summary>
        private Style GetStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // The cast throws if the entry under this key is not a Style.
                return (Style)value;
            }

            // Indexing throws when the key exists in neither dictionary, so every style key used
            // above must be defined at one of the two levels.
            return (Style)Application.Current.Resources[key];
        }
    }
}
