/*
 * Builds the visual tree for one cost-center allocation row in code rather than XAML, for use as a
 * data template in the checkout compliance step. Each call returns a new vertical stack holding a
 * four-column grid and a thin divider line beneath it. The row's name, code and percentage bind to
 * the allocation item in the binding context. The add and delete icons bind their commands to the
 * nearest ancestor binding context of type CheckoutTravelViewModel, so the list's page view model
 * handles both actions rather than the row item.
 */
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.TextInputLayout;

using ValdaDor.Mobile.Platform.Renders;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;

using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    public partial class ComplianceTemplate : StackLayout
    {
        private sealed partial class CostCenterAllocationTemplate
        {
            /// <summary>
            /// Returns a new, independent tree on every call, so no controls are shared between
            /// rows. The return type is object, which fits a data template's loader delegate.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                // Thickness(0, 10) sets horizontal margins to 0 and vertical margins to 10.
                var complianceGrid = new Grid
                {
                    Margin = new Thickness(0.0, 10.0),
                    ColumnSpacing = 5.0,
                    RowSpacing = 5.0
                };
                // The star column takes whatever width the fixed columns and spacing leave. On a
                // 360-wide row, 120 + 30 + 30 plus three 5-unit gaps uses 195, leaving 165 for the
                // name.
                complianceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
                complianceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
                complianceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                complianceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                complianceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 0);
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Label.Paragraph.Bold");

                // The label text is assembled from two spans, so a name "Sales" and code "S01"
                // display as "Sales (S01)".
                var nameSpan = new Span();
                nameSpan.SetBinding(Span.TextProperty, new Binding("Name"));
                var codeSpan = new Span();
                codeSpan.SetBinding(Span.TextProperty, new Binding("Code", stringFormat: " ({0})"));
                var formattedName = new FormattedString();
                formattedName.Spans.Add(nameSpan);
                formattedName.Spans.Add(codeSpan);
                nameLabel.FormattedText = formattedName;
                complianceGrid.Children.Add(nameLabel);

                var percentageLayout = new SfTextInputLayout
                {
                    Margin = new Thickness(0.0),
                    ContainerType = ContainerType.Filled,
                    HasError = false,
                    Hint = "% Split",
                    HorizontalOptions = LayoutOptions.Start,
                    ShowHelperText = false
                };
                // Padding is set through the bindable property after construction rather than in
                // the initializer.
                percentageLayout.SetValue(Layout.PaddingProperty, new Thickness(0.0));
                Grid.SetRow(percentageLayout, 0);
                Grid.SetColumn(percentageLayout, 1);
                percentageLayout.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.TextInputLayout.Primary");

                // With the "p" format and value display mode, the bound number is shown as the
                // percentage itself, so 25 displays as 25 % and is not multiplied by 100.
                var percentageBox = new ValdaDorNumericTextBox
                {
                    FormatString = "p",
                    MaximumNumberDecimalDigits = 2,
                    PercentDisplayMode = PercentDisplayMode.Value
                };
                // The entry is limited to the range 1 to 100, so a zero-percent split cannot be
                // entered here.
                percentageBox.SetValue(SfNumericTextBox.MaximumProperty, 100d);
                percentageBox.SetValue(SfNumericTextBox.MinimumProperty, 1d);
                percentageBox.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.TextInputLayout.NumericTextBox");
                // TwoWay writes the user's edits back to the item's Percentage property.
                percentageBox.SetBinding(SfNumericTextBox.ValueProperty, new Binding("Percentage", BindingMode.TwoWay));
                percentageLayout.InputView = percentageBox;
                complianceGrid.Children.Add(percentageLayout);

                var addIconLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "+",
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(addIconLabel, 0);
                Grid.SetColumn(addIconLabel, 2);
                addIconLabel.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Icons.Label.Green");
                var addTap = new TapGestureRecognizer();
                // The command is resolved from the ancestor page view model, because the row's own
                // context is the allocation item. No command parameter is set, so the command
                // receives null.
                addTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                    "SelectCostCentersClickCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CheckoutTravelViewModel))));
                addIconLabel.GestureRecognizers.Add(addTap);
                complianceGrid.Children.Add(addIconLabel);

                var deleteIconLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "\uF1F8",
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(deleteIconLabel, 0);
                Grid.SetColumn(deleteIconLabel, 3);
                deleteIconLabel.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Icons.Label.Red");
                var deleteTap = new TapGestureRecognizer();
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                    "DeleteCostCentersClickCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CheckoutTravelViewModel))));
                // The "." binding passes the row's own item as the parameter, which tells the
                // shared delete command which allocation to remove.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteIconLabel.GestureRecognizers.Add(deleteTap);
                complianceGrid.Children.Add(deleteIconLabel);

                root.Children.Add(complianceGrid);

                // Negative left and right margins extend the divider 30 units past the parent's
                // edges on each side, so it can span beyond any horizontal padding.
                var border = new BoxView
                {
                    Margin = new Thickness(-30.0, 0.0, -30.0, 0.0),
                    HeightRequest = 1.0,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                border.SetDynamicResource(VisualElement.BackgroundColorProperty, "ValdaDor.Color.GreenPrimary");
                root.Children.Add(border);

                return root;
            }
        }
    }
}
