/*
 * Builds the row template for a grouped value picker. Each item becomes a one-row grid holding an
 * icon, the item's display text and a fixed-width trailing label. Every style is looked up by key,
 * first in this dialog's own resources and then in the application's.
 */
using ValdaDor.Mobile.Abstractions.Dialogs;
using ValdaDor.Mobile.Platform.ViewModels.Dialogs.Pickers;
using ValdaDor.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Picker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupedValuePickerDialog : Frame
    {
        private DataTemplate CreateValueTemplate()
        {
            // The factory runs once for each row the list creates, so every row gets its own grid
            // and labels, and the styles are looked up again each time.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Spaced")
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Column 0 fits the icon and column 2 is fixed at 30 units. Column 1 takes the
                // rest: in a 300-wide grid with a 24-wide icon it gets 246, less any spacing.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

                var iconLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindStyle("ValdaDor.Icons.Label.Charcoal.Medium"),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Paths resolve against the row's item, since no BindingContext is set here.
                iconLabel.SetBinding(Label.TextProperty, "Icon");
                Grid.SetRow(iconLabel, 0);
                Grid.SetColumn(iconLabel, 0);
                grid.Children.Add(iconLabel);

                var textLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(textLayout, 0);
                Grid.SetColumn(textLayout, 1);

                var valueLabel = new Label
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Description"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                valueLabel.SetBinding(Label.TextProperty, "DisplayValue");
                textLayout.Children.Add(valueLabel);
                grid.Children.Add(textLayout);

                // This label has no binding, so whatever it shows is the same on every row.
                var angleLabel = new Label
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.RightAngle"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(angleLabel, 0);
                Grid.SetColumn(angleLabel, 2);
                grid.Children.Add(angleLabel);

                return grid;
            });
        }

        private Style FindStyle(string key)
        {
            object value;
            // The dialog's own resources are checked first, so a local style overrides an app-wide
            // one with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                // If the key holds something that is not a Style, this returns null and the
                // application resources are not searched.
                return value as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            // A null Style leaves the control with its default look rather than failing.
            return null;
        }
    }
}
