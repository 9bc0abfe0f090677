/*
 * Builds, in code, the view for one cost-centre allocation row on the expense claim page. The row
 * holds a name label, a percentage field above an amount field, and add and remove icons, with a
 * coloured separator underneath. Each numeric field writes edits back to the row item through a
 * two-way binding. It also raises a view-model command on every value change, passing that row
 * item. The fields' enabled state and the icons' visibility both follow the claim view model's
 * IsClaimEditable flag, which is found by walking up the element tree.
 */
using Prism.Behaviors;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Renders;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        private sealed partial class CostCenterAllocationTemplate
        {
            /// <summary>
            /// Builds a new control tree on every call, so rows never share controls or bindings.
            /// The returned StackLayout takes its BindingContext from whatever hosts it, and every
            /// relative binding below resolves only once it sits beneath an ExpenseClaimPage.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // There are four columns: the name fills the leftover width, the inputs get a
                // fixed 120 units and each icon gets 30. The two auto-sized rows hold the
                // percentage above the amount.
                var grid = new Grid
                {
                    Margin = new Thickness(0, 10),
                    ColumnSpacing = 5,
                    RowSpacing = 5,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition
                        {
                            // With only one star column, the factor 3 changes nothing on its own.
                            // The column takes whatever remains after 120 + 30 + 30 = 180 units
                            // plus 3 × 5 = 15 of spacing, so a 300-wide row leaves 300 - 195 =
                            // 105.
                            Width = new GridLength(3, GridUnitType.Star)
                        },
                        new ColumnDefinition
                        {
                            Width = new GridLength(120)
                        },
                        new ColumnDefinition
                        {
                            Width = new GridLength(30)
                        },
                        new ColumnDefinition
                        {
                            Width = new GridLength(30)
                        }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition
                        {
                            Height = new GridLength(1, GridUnitType.Auto)
                        },
                        new RowDefinition
                        {
                            Height = new GridLength(1, GridUnitType.Auto)
                        }
                    }
                };

                // Name and code are separate spans so each can be bound on its own. A row with
                // Name "Travel" and Code "TR01" reads "Travel (TR01)".
                var nameSpan = new Span();
                nameSpan.SetBinding(Span.TextProperty, new Binding("Name"));
                var codeSpan = new Span();
                codeSpan.SetBinding(Span.TextProperty, new Binding("Code", stringFormat: " ({0})"));

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            nameSpan,
                            codeSpan
                        }
                    }
                };
                // Spanning both rows lets the name sit beside the percentage and amount pair
                // instead of sharing only the first row's height.
                Grid.SetRow(nameLabel, 0);
                Grid.SetRowSpan(nameLabel, 2);
                Grid.SetColumn(nameLabel, 0);
                // A dynamic resource lets the page's resource dictionary supply or replace this
                // style at runtime. If the key is missing, the label keeps its default look.
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
                grid.Children.Add(nameLabel);

                // With PercentDisplayMode.Value the value is treated as a whole percentage: a
                // bound value of 25 is shown as 25%, not 2500%. Values are clamped between 1 and
                // 100, so a split can never be entered as zero.
                var percentageBox = new ValdaDorNumericTextBox
                {
                    FormatString = "p",
                    Maximum = "100",
                    MaximumNumberDecimalDigits = 2,
                    Minimum = "1",
                    PercentDisplayMode = PercentDisplayMode.Value
                };
                percentageBox.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.TextInputLayout.NumericTextBox");
                percentageBox.SetBinding(SfNumericTextBox.ValueProperty, new Binding("Percentage", BindingMode.TwoWay));
                var percentageBehavior = new EventToCommandBehavior
                {
                    EventName = "ValueChanged"
                };
                // The command is reached through the page's BindingContext rather than the row's,
                // because the row's own context is the allocation item. The "." parameter then
                // hands that item to the command, telling the view model which row's percentage
                // changed.
                percentageBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(
                    "BindingContext.OnCostCenterPercentageModifiedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ExpenseClaimPage))));
                percentageBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
                percentageBox.Behaviors.Add(percentageBehavior);

                // Setting HasError and ShowHelperText to false keeps the layout without an error
                // state or helper line. The hint is the only caption shown for the field.
                var percentageLayout = new SfTextInputLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    ContainerType = ContainerType.Filled,
                    HasError = false,
                    Hint = "% Split",
                    HorizontalOptions = LayoutOptions.Start,
                    ShowHelperText = false,
                    InputView = percentageBox
                };
                Grid.SetRow(percentageLayout, 0);
                Grid.SetColumn(percentageLayout, 1);
                // The layout is disabled rather than hidden, so a read-only claim still shows its
                // split values. The view model is located as the nearest ancestor BindingContext
                // of type ExpenseClaimViewModel.
                percentageLayout.SetBinding(SfTextInputLayout.IsEnabledProperty, new Binding(
                    "IsClaimEditable",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ExpenseClaimViewModel))));
                percentageLayout.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.TextInputLayout.Primary");
                grid.Children.Add(percentageLayout);

                // Amount shares the lower bound of 1 but has no maximum and no percent format. Any
                // amount from 1 upward is therefore accepted.
                var amountBox = new ValdaDorNumericTextBox
                {
                    MaximumNumberDecimalDigits = 2,
                    Minimum = "1"
                };
                amountBox.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.TextInputLayout.NumericTextBox");
                amountBox.SetBinding(SfNumericTextBox.ValueProperty, new Binding("Amount", BindingMode.TwoWay));
                var amountBehavior = new EventToCommandBehavior
                {
                    EventName = "ValueChanged"
                };
                // This mirrors the percentage wiring but uses a separate command, so the view
                // model can tell which of the row's two fields the user edited.
                amountBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(
                    "BindingContext.OnCostCenterAmountModifiedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ExpenseClaimPage))));
                amountBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
                amountBox.Behaviors.Add(amountBehavior);

                var amountLayout = new SfTextInputLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    ContainerType = ContainerType.Filled,
                    HasError = false,
                    Hint = "Amount",
                    HorizontalOptions = LayoutOptions.Start,
                    ShowHelperText = false,
                    InputView = amountBox
                };
                // Row 1 puts the amount directly under the percentage in the same 120-unit column.
                Grid.SetRow(amountLayout, 1);
                Grid.SetColumn(amountLayout, 1);
                amountLayout.SetBinding(SfTextInputLayout.IsEnabledProperty, new Binding(
                    "IsClaimEditable",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ExpenseClaimViewModel))));
                amountLayout.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.TextInputLayout.Primary");
                grid.Children.Add(amountLayout);

                // The add tap carries no command parameter, unlike delete, so the view model
                // receives no row item from it.
                var selectTap = new TapGestureRecognizer();
                selectTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                    "SelectCostCentersClickCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ExpenseClaimViewModel))));

                var addLabel = new Label
                {
                    Text = "+",
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    GestureRecognizers =
                    {
                        selectTap
                    }
                };
                Grid.SetRow(addLabel, 0);
                Grid.SetRowSpan(addLabel, 2);
                Grid.SetColumn(addLabel, 2);
                // The icons are hidden rather than disabled when the claim is not editable. A
                // read-only row then shows only its name and the two disabled fields.
                addLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "IsClaimEditable",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ExpenseClaimViewModel))));
                addLabel.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Icons.Label.Green");
                grid.Children.Add(addLabel);

                var deleteTap = new TapGestureRecognizer();
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                    "DeleteCostCentersClickCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ExpenseClaimViewModel))));
                // Binding "." gives the delete command the allocation item bound to this row,
                // identifying which entry the tap came from.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var deleteLabel = new Label
                {
                    Text = "\uF1F8",
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    GestureRecognizers =
                    {
                        deleteTap
                    }
                };
                Grid.SetRow(deleteLabel, 0);
                Grid.SetRowSpan(deleteLabel, 2);
                // Column 3 is the last 30-unit column, placing this icon to the right of the add
                // icon in column 2.
                Grid.SetColumn(deleteLabel, 3);
                deleteLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "IsClaimEditable",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ExpenseClaimViewModel))));
                deleteLabel.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Icons.Label.Red");
                grid.Children.Add(deleteLabel);

                var separator = new BoxView
                {
                    Margin = new Thickness(-30, 0, -30, 0),
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "ValdaDor.Color.GreenPrimary");

                // The grid and separator are stacked vertically so that each row ends with its own
                // divider line.
                return new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        grid,
                        separator
                    }
                };
            }
        }
    }
}
