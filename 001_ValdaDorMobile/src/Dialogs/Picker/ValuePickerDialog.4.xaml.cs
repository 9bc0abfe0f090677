/*
 * Builds, in code, the data template for the picker's list items: each item becomes a styled card
 * whose grid holds an icon, a heading, up to two detail lines and a right-angle glyph. Every style
 * is looked up by key through FindStyle, which checks the dialog's own resources before the
 * application's. The template binds to the item properties Icon, DisplayValue, SecondDisplayValue,
 * ThirdDisplayValue and the two Has flags.
 */
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Picker
{
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Dialogs\\Picker\\ValuePickerDialog.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ValuePickerDialog : Frame
    {
        /// <summary>
        /// The factory lambda runs once for each item the template is applied to, so every item
        /// gets its own views and bindings.
        /// </summary>
        private DataTemplate CreateMultiValueTemplate()
        {
            return new DataTemplate(() =>
            {
                var iconLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = FindStyle("ValdaDor.Icons.Label.Charcoal")
                };
                // Spanning all three rows keeps the icon vertically centred beside both the
                // heading and the detail lines.
                Grid.SetRow(iconLabel, 0);
                Grid.SetRowSpan(iconLabel, 3);
                Grid.SetColumn(iconLabel, 0);
                iconLabel.SetBinding(Label.TextProperty, new Binding("Icon"));

                var headingLabel = new Label
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Heading")
                };
                Grid.SetRow(headingLabel, 0);
                Grid.SetColumn(headingLabel, 1);
                headingLabel.SetBinding(Label.TextProperty, new Binding("DisplayValue"));

                var secondLabel = new Label
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
                };
                // An item whose HasSecondDisplayValue is false hides this line instead of showing
                // empty text.
                secondLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasSecondDisplayValue"));
                secondLabel.SetBinding(Label.TextProperty, new Binding("SecondDisplayValue"));

                var thirdLabel = new Label
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
                };
                thirdLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasThirdDisplayValue"));
                thirdLabel.SetBinding(Label.TextProperty, new Binding("ThirdDisplayValue"));

                var detailStack = new StackLayout
                {
                    Margin = new Thickness(10, 0),
                    Spacing = 0,
                    Style = FindStyle("ValdaDor.Mobile.Controls.Cells.SmallDetail.StackLayout")
                };
                // The detail lines sit in row 1 under the heading, in the same column.
                Grid.SetRow(detailStack, 1);
                Grid.SetColumn(detailStack, 1);
                detailStack.Children.Add(secondLabel);
                detailStack.Children.Add(thirdLabel);

                var angleLabel = new Label
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.RightAngle"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(angleLabel, 0);
                Grid.SetRowSpan(angleLabel, 3);
                // This label has no binding, so whatever it shows comes from its style. It spans
                // all rows in column 2, like the icon does in column 0.
                Grid.SetColumn(angleLabel, 2);

                var grid = new Grid
                {
                    RowSpacing = 0,
                    Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Spaced")
                };
                // Rows 0 and 1 size to their content, and the star row 2 takes any leftover
                // height. Columns are the auto icon column, the star text column that absorbs the
                // width, and a fixed 30-unit column for the angle.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.Children.Add(iconLabel);
                grid.Children.Add(headingLabel);
                grid.Children.Add(detailStack);
                grid.Children.Add(angleLabel);

                // The border is the template's root view and wraps the whole grid.
                return new SfBorder
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Card.Default.NoShadow"),
                    Content = grid
                };
            });
        }

        private Style FindStyle(string key)
        {
            // A key found in the dialog's Resources wins. Otherwise the application's dictionary
            // is used, and its indexer throws if the key exists in neither. A value that is not a
            // Style fails the cast in both branches.
            if (Resources.TryGetValue(key, out var value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }
    }
}
