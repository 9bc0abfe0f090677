/*
 * Builds the carousel's "add attachment" slide in code. It returns a DataTemplate whose factory
 * creates a padded grid holding a rounded, bordered frame, with a looping Lottie animation and two
 * centred labels inside it. Colours and label styles come from FindResource. That method looks in
 * the control's own resources first and then in the application's, so a key defined on the control
 * wins over the app-wide one.
 */
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Controls.Attachment;
using ValdaDor.Mobile.DataModels;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;

namespace ValdaDor.Mobile.Controls.Attachment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentCarouselControl : ContentView
    {
        private DataTemplate CreateAddAttachmentTemplate()
        {
            // The lambda runs each time the template is inflated, so every slide gets its own new
            // view tree.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10d)
                };

                var frame = new Frame
                {
                    Margin = new Thickness(2d),
                    Padding = new Thickness(5d),
                    BackgroundColor = (Color)FindResource("ValdaDor.Color.White"),
                    BorderColor = (Color)FindResource("ValdaDor.Color.GreenPrimary"),
                    CornerRadius = 10f,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true
                };

                var stack = new StackLayout
                {
                    Margin = new Thickness(0d),
                    Padding = new Thickness(40d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var animation = new AnimationView();
                // AutoPlay together with RepeatMode.Infinite keeps the animation running for as
                // long as the slide is shown.
                animation.SetValue(AnimationView.AnimationProperty, "attachment.json");
                animation.AutoPlay = true;
                animation.HeightRequest = 100d;
                animation.HorizontalOptions = LayoutOptions.Center;
                animation.RepeatMode = RepeatMode.Infinite;
                animation.VerticalOptions = LayoutOptions.Center;
                animation.WidthRequest = 100d;
                stack.Children.Add(animation);

                var titleLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold") as Style,
                    Text = "Add Attachment",
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                stack.Children.Add(titleLabel);

                var hintLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindResource("ValdaDor.Mobile.Controls.Label.SmallParagraph") as Style,
                    Text = "Tap to Add an attachment",
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.End
                };
                stack.Children.Add(hintLabel);

                // Grid padding 10 plus frame margin 2 leaves 12 units of space around the border.
                frame.Content = stack;
                grid.Children.Add(frame);
                return grid;
            });
        }

        private object FindResource(string key)
        {
            // The control's own dictionary is checked first, so a local key overrides the
            // application key of the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // Returns null when neither dictionary has the key, and each caller handles that in
            // its own way.
            return null;
        }
    }
}
