/*
 * Builds, in code, the view for a receipt list item's delete action: a crimson rounded frame
 * holding a font glyph and a "Delete" label, with a tap gesture that runs the view model's delete
 * command. Colors, fonts and styles come through LookupResource, which checks the page's resources
 * before the application's.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    public partial class MyReceiptsListPage : ValdaDorPageBase<MyReceiptsListViewModel>
    {
        private object LoadDataTemplate()
        {
            var deleteTapGesture = new Xamarin.Forms.TapGestureRecognizer();
            // The command lives on the MyReceiptsListViewModel, not on the item, so the binding
            // walks up the visual tree to the first ancestor whose binding context is of that
            // type.
            deleteTapGesture.SetBinding(
                Xamarin.Forms.TapGestureRecognizer.CommandProperty,
                new Xamarin.Forms.Binding("DeleteReceiptClickCommand", source: new Xamarin.Forms.RelativeBindingSource(Xamarin.Forms.RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MyReceiptsListViewModel))));
            // Binding "." passes the item's own binding context, the receipt row, as the command
            // parameter.
            deleteTapGesture.SetBinding(
                Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty,
                new Xamarin.Forms.Binding("."));

            return new Xamarin.Forms.Frame
            {
                BackgroundColor = (Xamarin.Forms.Color)LookupResource("ValdaDor.Color.Crimson"),
                CornerRadius = 5,

                GestureRecognizers =
                {
                    deleteTapGesture
                },

                Content = new Xamarin.Forms.StackLayout
                {
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.Center,

                    Children =
                    {
                        new Xamarin.Forms.Image
                        {
                            BackgroundColor = Xamarin.Forms.Color.Transparent,
                            HeightRequest = 35,
                            WidthRequest = 35,

                            Source = new Xamarin.Forms.FontImageSource
                            {
                                FontFamily = (string)LookupResource("ValdaDor.Mobile.Fonts.FontAwesome.Thin"),
                                Glyph = "\uf014",
                                Color = (Xamarin.Forms.Color)LookupResource("ValdaDor.Color.White")
                            }
                        },

                        new Xamarin.Forms.Label
                        {
                            Style = (Xamarin.Forms.Style)LookupResource("ValdaDor.Mobile.Controls.Label.Paragraph"),
                            Text = "Delete",
                            TextColor = (Xamarin.Forms.Color)LookupResource("ValdaDor.Color.White")
                        }
                    }
                }
            };
        }

        private object LookupResource(string key)
        {
            // The page's Resources may be null, so it is checked before the page-level lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Falls back to application resources. An OnPlatform<string> entry is cast to string,
            // which yields the value for the running platform, so callers casting to string, as
            // for the font family, get a plain string; a key found in neither dictionary throws
            // KeyNotFoundException.
            return Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value) ? value is Xamarin.Forms.OnPlatform<string> font ? (string)font : value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
