/*
 * Builds, in code, the fare-option section of a bordered fare card. It is a two-column, five-row
 * grid whose labels bind to a fare option's route, class description and code, policy status,
 * checked bag count, and refund and cancellation rules, with a dashed divider at the bottom. No
 * binding context is set here, so every path resolves against whatever BindingContext the grid
 * inherits. Small helpers build the repeated row stacks, icon labels and yes/no spans. Every
 * style, colour and converter comes through FindResource, which checks this control's resources
 * before the application's and throws when a key is in neither.
 */
using System;
using Syncfusion.XForms.Border;
using ValdaDor.Mobile.Controls.General;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.FareOption
{
    public partial class FareTemplate : SfBorder
    {
        /// <summary>
        /// Builds a fresh grid on every call, and the caller is responsible for placing it in the
        /// visual tree. Row 0 holds the route and policy icon, row 1 the class, row 2 in-policy and
        /// bags, row 3 refund and cancel, and row 4 the divider.
        /// </summary>
        private Grid CreateFareOptionView()
        {
            // The two star columns split the width evenly. The first four rows size to their
            // content, while the last is fixed at 3 units to hold the divider line.
            var grid = new Grid
            {
                Margin = new Thickness(10, 0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(3) }
                }
            };

            var routeLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.SmallParagraph.Bold")
            };
            routeLabel.SetBinding(Label.TextProperty, "Route");
            // Children.Add takes the column before the row, so this is column 0, row 0.
            grid.Children.Add(routeLabel, 0, 0);

            var policyStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var inPolicyIcon = new Label
            {
                Style = (Style)FindResource("ValdaDor.Icons.Label.Red.Medium"),
                Text = "\uF336",
                TextColor = (Color)FindResource("ValdaDor.Color.GreenPrimary")
            };
            // This icon binds InPolicy directly, so it shows when InPolicy is true.
            inPolicyIcon.SetBinding(VisualElement.IsVisibleProperty, "Class.InPolicy");
            policyStack.Children.Add(inPolicyIcon);
            var outOfPolicyIcon = new Label
            {
                Style = (Style)FindResource("ValdaDor.Icons.Label.Charcoal.Medium"),
                Text = "\uE242",
                TextColor = (Color)FindResource("ValdaDor.Color.Crimson")
            };
            // The same InPolicy value passes through the InverseVisibilityValueConverter resource
            // here, so this icon's visibility follows the converted value rather than the raw
            // bool.
            outOfPolicyIcon.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Class.InPolicy", converter: (IValueConverter)FindResource("InverseVisibilityValueConverter")));
            policyStack.Children.Add(outOfPolicyIcon);
            grid.Children.Add(policyStack, 1, 0);

            var classStack = CreateRowStack(new Thickness(5, 5, 0, 0), LayoutOptions.StartAndExpand);
            classStack.Children.Add(new Label
            {
                Style = (Style)FindResource("ValdaDor.Icons.Label.Charcoal.Medium"),
                Text = "\uE244"
            });
            var descriptionSpan = new Span();
            descriptionSpan.SetBinding(Span.TextProperty, "Class.ShortDescription");
            var codeSpan = new Span();
            // The code is appended after the description in parentheses, so a ShortDescription of
            // "Economy" and a Code of "Y" render as "Economy (Y)".
            codeSpan.SetBinding(Span.TextProperty, new Binding("Class.Code", stringFormat: " ({0})"));
            classStack.Children.Add(new Label
            {
                Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph"),
                TextColor = (Color)FindResource("ValdaDor.Color.Charcoal"),
                FormattedText = new FormattedString { Spans = { descriptionSpan, codeSpan } }
            });
            grid.Children.Add(classStack, 0, 1);
            // The span is applied after the stack is placed at column 0, so the class row
            // stretches across both columns.
            Grid.SetColumnSpan(classStack, 2);

            var inPolicyStack = CreateRowStack(new Thickness(5, 5, 0, 0), LayoutOptions.FillAndExpand);
            inPolicyStack.Children.Add(CreateIconLabel("\uE243"));
            inPolicyStack.Children.Add(new Label
            {
                Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph"),
                TextColor = (Color)FindResource("ValdaDor.Color.Charcoal"),
                FormattedText = new FormattedString
                {
                    Spans = { new Span { Text = "In Policy: " }, CreateYesNoSpan("Class.InPolicy") }
                }
            });
            grid.Children.Add(inPolicyStack, 0, 2);

            var bagsStack = CreateRowStack(new Thickness(5, 5, 0, 0), LayoutOptions.StartAndExpand);
            var bagsIcon = CreateIconLabel("\uF5C1");
            // These two settings override the helper's defaults so the bag icon fills its share of
            // the row and keeps its glyph left-aligned.
            bagsIcon.HorizontalOptions = LayoutOptions.FillAndExpand;
            bagsIcon.HorizontalTextAlignment = TextAlignment.Start;
            bagsStack.Children.Add(bagsIcon);
            var bagsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.SmallParagraph.Bold")
            };
            bagsLabel.SetBinding(Label.TextProperty,
                new Binding("Class.BagAllowance.CheckedInCount", stringFormat: "Bags x {0}"));
            bagsStack.Children.Add(bagsLabel);
            grid.Children.Add(bagsStack, 1, 2);

            var refundStack = CreateRowStack(new Thickness(5, 5, 0, 0), LayoutOptions.StartAndExpand);
            refundStack.Children.Add(CreateIconLabel("\uF4C0"));
            var refundLabel = new Label
            {
                Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph"),
                TextColor = (Color)FindResource("ValdaDor.Color.Charcoal"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString
                {
                    Spans = { new Span { Text = "Refundable: " }, CreateYesNoSpan("Class.Rules.RefundAllowed") }
                }
            };
            // Only the text label is hidden when ShowRefund is false, while the icon added to
            // refundStack stays visible.
            refundLabel.SetBinding(VisualElement.IsVisibleProperty, "Class.Rules.ShowRefund");
            refundStack.Children.Add(refundLabel);
            grid.Children.Add(refundStack, 0, 3);

            // Only this row gets a bottom margin of 5, which separates the last rule row from the
            // divider row.
            var cancelStack = CreateRowStack(new Thickness(5, 5, 0, 5), LayoutOptions.StartAndExpand);
            cancelStack.Children.Add(CreateIconLabel("\uF057"));
            cancelStack.Children.Add(new Label
            {
                Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph"),
                FormattedText = new FormattedString
                {
                    Spans = { new Span { Text = "Cancellable : " }, CreateYesNoSpan("Class.Rules.CancellationAllowed") }
                }
            });
            grid.Children.Add(cancelStack, 1, 3);

            // The -10 left margin cancels the grid's 10-unit left margin, so the dashed line
            // starts at the grid's outer edge while its right end stays inset.
            var fareBorder = new HorizontalLineControl
            {
                Margin = new Thickness(-10, 0, 0, 0),
                Style = (Style)FindResource("ValdaDor.Mobile.Controls.Line.Horizontal.Dash")
            };
            // ShowFareBorder is read from the same inherited binding context as the other paths.
            fareBorder.SetBinding(VisualElement.IsVisibleProperty, "ShowFareBorder");
            grid.Children.Add(fareBorder, 0, 4);
            Grid.SetColumnSpan(fareBorder, 2);

            return grid;
        }

        /// <summary>
        /// This helper can be static because it needs no resource lookup. Horizontal placement is
        /// always StartAndExpand, and only the margin and vertical options vary per row.
        /// </summary>
        private static StackLayout CreateRowStack(Thickness margin, LayoutOptions verticalOptions) => new StackLayout
        {
            Margin = margin,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            Orientation = StackOrientation.Horizontal,
            VerticalOptions = verticalOptions
        };

        /// <summary>
        /// This helper is an instance method because the style comes from FindResource. The glyph
        /// is centred vertically within the full height of its row.
        /// </summary>
        private Label CreateIconLabel(string glyph) => new Label
        {
            Style = (Style)FindResource("ValdaDor.Icons.Label.Charcoal.Medium"),
            Text = glyph,
            VerticalOptions = LayoutOptions.FillAndExpand,
            VerticalTextAlignment = TextAlignment.Center
        };

        /// <summary>
        /// Each call creates a new span whose text is the bool at the given path converted by the
        /// BoolToYesNoConverter resource.
        /// </summary>
        private Span CreateYesNoSpan(string path)
        {
            var span = new Span { Style = (Style)FindResource("ValdaDor.Mobile.Controls.Span.SmallParagraph.Bold") };
            span.SetBinding(Span.TextProperty,
                new Binding(path, converter: (IValueConverter)FindResource("BoolToYesNoConverter")));
            return span;
        }

        /// <summary>
        /// The lookup tries this control's own Resources first (skipping them when null), then the
        /// application's resources, and throws KeyNotFoundException carrying the key when neither
        /// holds it.
        /// </summary>
        private object FindResource(string key) =>
            Resources != null && Resources.TryGetValue(key, out var value)
                ? value
                : Application.Current.Resources.TryGetValue(key, out var appValue) ? appValue : throw new System.Collections.Generic.KeyNotFoundException(key);
    }
}
