/*
 * Builds in code the visual tree for one ticket option. The tree is a two-column grid: the narrow
 * left column holds a dashed vertical line and step icons, and the right column holds destination
 * names, cities and the departure date. Every label binds to properties of the item's binding
 * context, and the step-status colour passes through a converter. Styles and the converter are
 * found by key through FindResource, which searches parentValues first and then the current
 * application. A missing key throws during building, so every key used here must be registered
 * before LoadDataTemplate runs.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Controls.General;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
    public partial class MultiCityTicketOptionGroupTemplate : ContentView
    {
        private sealed partial class TicketOptionTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                // Clipping is off so children with negative margins can draw past the grid's
                // edges, such as the line's -12 bottom margin and the first icon's -5 top margin.
                var grid = new Grid
                {
                    Margin = new Thickness(0, 0),
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = false
                };
                // Each built instance gets its own NameScope, so names registered inside one
                // instance stay separate from those of other instances.
                NameScope.SetNameScope(grid, new NameScope());
                grid.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Spaced");

                // Rows 0 and 1 size to their content and row 2 takes the remaining height. Column
                // 0 is fixed at 50 units for the line and icons, and column 1 fills the rest.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // The line spans rows 0–1. It starts 25 units below the top of row 0 and overruns
                // the bottom of row 1 by 12 units.
                var verticalLine = new VerticalLineControl
                {
                    Margin = new Thickness(0, 25, 0, -12),
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(verticalLine, 0);
                Grid.SetRowSpan(verticalLine, 2);
                Grid.SetColumn(verticalLine, 0);
                verticalLine.Style = FindStyle("ValdaDor.Mobile.Controls.Line.Vertical.ShortDash");
                verticalLine.VerticalOptions = LayoutOptions.FillAndExpand;
                grid.Children.Add(verticalLine);

                // This icon marks the starting destination and is always visible, unlike the row-2
                // icon.
                grid.Children.Add(CreateStepIconLabel(0, new Thickness(0, -5, 0, 0)));

                var startingDestination = CreateDestinationLayout(0, new Thickness(0, 0, 0, 0), "StartingDestination");
                startingDestination.VerticalOptions = LayoutOptions.Start;
                grid.Children.Add(startingDestination);

                var departureLayout = new StackLayout
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    Spacing = 0
                };
                Grid.SetRow(departureLayout, 1);
                Grid.SetColumn(departureLayout, 1);
                var departureLabel = new Label
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Label.SmallParagraph.Bold")
                };
                // The format gives the abbreviated day name, a two-digit day, the abbreviated
                // month and a four-digit year, using the current culture's names.
                departureLabel.SetBinding(Label.TextProperty, new Binding("DepartureDate", stringFormat: "{0:ddd, dd MMM yyyy}"));
                departureLayout.Children.Add(departureLabel);
                grid.Children.Add(departureLayout);

                // The row-2 icon and the ending destination share the IsLastSearch binding. When
                // it is false, the star-sized row 2 shows nothing.
                var lastStepIcon = CreateStepIconLabel(2, new Thickness(0, 5, 0, 0));
                lastStepIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLastSearch"));
                grid.Children.Add(lastStepIcon);

                var endingDestination = CreateDestinationLayout(2, new Thickness(0, 5, 0, 10), "EndingDestination");
                endingDestination.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLastSearch"));
                endingDestination.VerticalOptions = LayoutOptions.Start;
                grid.Children.Add(endingDestination);

                return grid;
            }

            /// <summary>
            /// Creates an icon in column 0 of the given row. Its text colour comes from the same
            /// status binding used for the destination names.
            /// </summary>
            private Label CreateStepIconLabel(int row, Thickness margin)
            {
                var label = new Label
                {
                    Margin = margin,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindStyle("ValdaDor.Icons.Label.Charcoal"),
                    Text = "\uF2F8",
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                label.SetBinding(Label.TextColorProperty, CreateStatusColourBinding());
                return label;
            }

            /// <summary>
            /// destinationPath prefixes the bindings, so "EndingDestination" binds
            /// "EndingDestination.Name" and "EndingDestination.City". Only the name label is
            /// coloured by status.
            /// </summary>
            private StackLayout CreateDestinationLayout(int row, Thickness margin, string destinationPath)
            {
                var layout = new StackLayout
                {
                    Margin = margin,
                    Spacing = 0
                };
                Grid.SetRow(layout, row);
                Grid.SetColumn(layout, 1);

                var nameLabel = new Label
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Label.Paragraph.Bold")
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding(destinationPath + ".Name"));
                nameLabel.SetBinding(Label.TextColorProperty, CreateStatusColourBinding());
                layout.Children.Add(nameLabel);

                var cityLabel = new Label
                {
                    Style = FindStyle("ValdaDor.Mobile.Controls.Label.SmallParagraph")
                };
                cityLabel.SetBinding(Label.TextProperty, new Binding(destinationPath + ".City"));
                layout.Children.Add(cityLabel);

                return layout;
            }

            /// <summary>
            /// Returns a new OneWay binding on each call, looking up the converter each time. The
            /// direct cast fails if the key holds something other than an IValueConverter.
            /// </summary>
            private Binding CreateStatusColourBinding()
            {
                return new Binding("TicketStepStatus", BindingMode.OneWay, (IValueConverter)FindResource("CartStepStatusColourValueConverter"));
            }

            /// <summary>
            /// The cast throws InvalidCastException if the key holds a value that is not a Style.
            /// </summary>
            private Style FindStyle(string key)
            {
                return (Style)FindResource(key);
            }

            private object FindResource(string key)
            {
                // parentValues is searched in enumeration order and the first match wins. A
                // VisualElement or Application contributes its Resources, a ResourceDictionary is
                // searched itself, and any other entry is skipped.
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        ResourceDictionary resources;
                        if (parent is VisualElement element)
                            resources = element.Resources;
                        else if (parent is Application application)
                            resources = application.Resources;
                        else
                            resources = parent as ResourceDictionary;

                        if (resources != null && resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // This is the fallback when parentValues is null or none of its entries holds the
                // key.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
