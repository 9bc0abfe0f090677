/*
 * Builds, in code, one row of a cost-center allocation list inside the claim overview.
 * LoadDataTemplate returns a stack holding a grid and a green divider. The grid's name label and
 * percentage box bind to the row's own binding context, the allocation item. The add and delete
 * icons and the input's enabled state bind to the nearest ancestor whose binding context is a
 * ClaimDetailOverviewViewModel. Styles and colors are looked up by key in the application's
 * resources.
 */
using System;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Renders;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Detail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Templates\\ExpenseClaims\\Details\\ClaimOverviewTemplate.xaml")]
    public partial class ClaimOverviewTemplate : global::Xamarin.Forms.StackLayout {
        private sealed partial class CostCenterAllocationTemplate {
            /// <summary>
            /// Each call builds a new view tree, so rows never share controls or bindings.
            /// </summary>
            internal object LoadDataTemplate() {
                var root = new StackLayout {
                    Orientation = StackOrientation.Vertical
                };

                var grid = new Grid {
                    Margin = new Thickness(0d, 10d),
                    ColumnSpacing = 5d,
                    RowSpacing = 5d
                };
                // The star column takes whatever the fixed columns leave: on a 360-wide row, 120 +
                // 30 + 30 plus three 5-unit gaps use 195, leaving 165 for the name.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var nameLabel = new Label {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold")
                };
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 0);
                var nameSpan = new Span();
                nameSpan.SetBinding(Span.TextProperty, new Binding("Name"));
                var codeSpan = new Span();
                // The format wraps the code in parentheses after the name, so Name "Sales" and
                // Code "S01" read as "Sales (S01)".
                codeSpan.SetBinding(Span.TextProperty, new Binding("Code", stringFormat: " ({0})"));
                var formattedText = new FormattedString();
                formattedText.Spans.Add(nameSpan);
                formattedText.Spans.Add(codeSpan);
                nameLabel.FormattedText = formattedText;
                grid.Children.Add(nameLabel);

                var splitLayout = new SfTextInputLayout {
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    ContainerType = ContainerType.Filled,
                    HasError = false,
                    Hint = "% Split",
                    HorizontalOptions = LayoutOptions.Start,
                    ShowHelperText = false
                };
                Grid.SetRow(splitLayout, 0);
                Grid.SetColumn(splitLayout, 1);
                // The row's binding context is the item, so editing state must come from the
                // ancestor view model rather than from the item.
                splitLayout.SetBinding(SfTextInputLayout.IsEnabledProperty, CreateViewModelBinding("IsEditingEnabled"));
                splitLayout.Style = (Style)FindResource("ValdaDor.Mobile.Controls.TextInputLayout.Primary");

                var percentageBox = new ValdaDorNumericTextBox();
                percentageBox.SetValue(SfNumericTextBox.FormatStringProperty, "p");
                // The limits are set with SetValue, so no type checking happens at compile time.
                // Edits are clamped to the 1 to 100 range.
                percentageBox.SetValue(SfNumericTextBox.MaximumProperty, 100d);
                percentageBox.SetValue(SfNumericTextBox.MaximumNumberDecimalDigitsProperty, 2);
                percentageBox.SetValue(SfNumericTextBox.MinimumProperty, 1d);
                // Value mode shows the bound Percentage, a whole percentage, as it is under the
                // "p" format: 25 shows as 25%.
                percentageBox.SetValue(SfNumericTextBox.PercentDisplayModeProperty, PercentDisplayMode.Value);
                percentageBox.Style = (Style)FindResource("ValdaDor.Mobile.Controls.TextInputLayout.NumericTextBox");
                // TwoWay binding writes each accepted edit back into the item's Percentage.
                percentageBox.SetBinding(SfNumericTextBox.ValueProperty, new Binding("Percentage", BindingMode.TwoWay));
                splitLayout.InputView = percentageBox;
                grid.Children.Add(splitLayout);

                var addLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("ValdaDor.Icons.Label.Green"),
                    Text = "+",
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(addLabel, 0);
                Grid.SetColumn(addLabel, 2);
                // Visibility follows the same editing flag, so the icon disappears instead of
                // staying visible but inert. Its command gets no parameter, so it acts on the list
                // rather than on this row.
                addLabel.SetBinding(VisualElement.IsVisibleProperty, CreateViewModelBinding("IsEditingEnabled"));
                var addTap = new TapGestureRecognizer();
                addTap.SetBinding(TapGestureRecognizer.CommandProperty, CreateViewModelBinding("SelectCostCentersClickCommand"));
                addLabel.GestureRecognizers.Add(addTap);
                grid.Children.Add(addLabel);

                var deleteLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("ValdaDor.Icons.Label.Red"),
                    Text = "\uF1F8",
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(deleteLabel, 0);
                Grid.SetColumn(deleteLabel, 3);
                deleteLabel.SetBinding(VisualElement.IsVisibleProperty, CreateViewModelBinding("IsEditingEnabled"));
                var deleteTap = new TapGestureRecognizer();
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, CreateViewModelBinding("DeleteCostCentersClickCommand"));
                // The "." path passes the row's own item as the parameter, which tells the shared
                // delete command which allocation to remove.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteLabel.GestureRecognizers.Add(deleteTap);
                grid.Children.Add(deleteLabel);

                root.Children.Add(grid);

                // The negative side margins let the line run 30 units past the row on each side.
                var divider = new BoxView {
                    Margin = new Thickness(-30d, 0d, -30d, 0d),
                    BackgroundColor = (Color)FindResource("ValdaDor.Color.GreenPrimary"),
                    HeightRequest = 1d,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                root.Children.Add(divider);

                return root;
            }

            /// <summary>
            /// The binding walks up the visual tree to the first element whose BindingContext is a
            /// ClaimDetailOverviewViewModel. It resolves only after the row is attached under such
            /// an element.
            /// </summary>
            private static Binding CreateViewModelBinding(string path) {
                return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ClaimDetailOverviewViewModel)));
            }

            /// <summary>
            /// The dictionary indexer throws if the key is absent. Callers cast the result, so a
            /// resource of the wrong type fails at the cast.
            /// </summary>
            private static object FindResource(string key) {
                return Application.Current.Resources[key];
            }
        }
    }
}
