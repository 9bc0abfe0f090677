/*
 * Builds, in code, the crimson delete view with an icon and a "Delete" label whose tap runs a
 * bound delete command. Every style, font and color it uses is looked up by key, first in the
 * page's resources and then in the application's.
 */
using Syncfusion.XForms.Buttons;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Address;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Profile.Address
{
    public partial class AddressListPage : ValdaDorPageBase<AddressListViewModel>
    {
        private View CreateDeleteSwipeTemplate()
        {
            var deleteTap = new TapGestureRecognizer();
            // Both bindings resolve against the binding context the frame inherits; "." passes
            // that context itself, so the command receives the item shown in that row.
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteCommand");
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var deleteIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 35d,
                WidthRequest = 35d,
                Source = new FontImageSource
                {
                    FontFamily = (string)GetStaticResource("ValdaDor.Mobile.Fonts.FontAwesome.Thin"),
                    Glyph = "\uF014",
                    Color = (Color)GetStaticResource("ValdaDor.Color.White")
                }
            };

            var deleteLabel = new Label
            {
                Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph"),
                Text = "Delete",
                TextColor = (Color)GetStaticResource("ValdaDor.Color.White")
            };

            var deleteContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            deleteContent.Children.Add(deleteIcon);
            deleteContent.Children.Add(deleteLabel);

            var deleteFrame = new Frame
            {
                BackgroundColor = (Color)GetStaticResource("ValdaDor.Color.Crimson"),
                CornerRadius = 5f
            };
            // The recognizer is attached to the frame, so a tap anywhere on the crimson area, not
            // just the icon or label, runs the command.
            deleteFrame.GestureRecognizers.Add(deleteTap);
            deleteFrame.Content = deleteContent;

            return deleteFrame;
        }

        private object GetStaticResource(string key)
        {
            // Page-level entries take precedence over application-wide ones with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // The dictionary indexer throws when the key is missing here as well.
            return Application.Current.Resources[key];
        }
    }
}
