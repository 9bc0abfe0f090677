/*
 * Builds in code the cell used for each row of the document list. A Syncfusion card wraps a grid
 * that shows the document number, an optional description, the expiry date and the expired status,
 * with a narrow styled label on the right. Each value binds to a UserDocument property of the
 * cell's binding context. Styles are set as dynamic resources, so they are looked up by key at
 * runtime.
 */
using Syncfusion.XForms.Cards;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Converters.General;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Profile.Documents
{
    public partial class DocumentListPage : ValdaDorPageBase<DocumentListViewModel>
    {
        private sealed partial class DocumentCellTemplate
        {
            internal object LoadDataTemplate()
            {
                // This dictionary later becomes the grid's Resources, and the description binding
                // looks the converter up here by the same key, so the two keys must stay in step.
                var resources = new ResourceDictionary { { nameof(NotNullValueToBoolConverter), new NotNullValueToBoolConverter() } };

                var s = new SfCardView();
                // The status text further down binds to the same ExpiredHeaderColor, so the card's
                // indicator and that text share one colour.
                s.SetBinding(SfCardView.IndicatorColorProperty, nameof(UserDocument.ExpiredHeaderColor));
                s.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Card.Status");

                var number = new Label
                {
                    Margin = new Thickness(10, 10, 10, 0)
                };
                number.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Cells.Default.Heading");
                number.SetBinding(Label.TextProperty, nameof(UserDocument.Number));
                Grid.SetRow(number, 0);
                Grid.SetColumn(number, 0);

                var description = new Label();
                description.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
                // The description label's visibility is the converter's result for Description,
                // while its text binds to the same property directly.
                description.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(UserDocument.Description), converter: (IValueConverter)resources[nameof(NotNullValueToBoolConverter)]));
                description.SetBinding(Label.TextProperty, nameof(UserDocument.Description));

                var expiry = new Label();
                expiry.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
                // The date format puts a four-digit year, then month, then day after the fixed
                // "Expires: " prefix.
                expiry.SetBinding(Label.TextProperty, new Binding(nameof(UserDocument.Expiry), stringFormat: "Expires: {0:yyyy/MM/dd}"));

                var expiredText = new Label();
                expiredText.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
                expiredText.SetBinding(Label.TextProperty, nameof(UserDocument.ExpiredText));
                expiredText.SetBinding(Label.TextColorProperty, nameof(UserDocument.ExpiredHeaderColor));

                // Description, expiry and status stack vertically in row 1, under the number in
                // row 0.
                var details = new StackLayout
                {
                    Children =
                    {
                        description,
                        expiry,
                        expiredText
                    }
                };
                details.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Cells.SmallDetail.StackLayout");
                Grid.SetRow(details, 1);
                Grid.SetColumn(details, 0);

                var rightAngle = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                rightAngle.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Cells.Default.RightAngle");
                Grid.SetRow(rightAngle, 0);
                // Spans all three rows of the 30-unit column 1, and CenterAndExpand keeps it
                // vertically centred beside the text, whatever the text's height.
                Grid.SetRowSpan(rightAngle, 3);
                Grid.SetColumn(rightAngle, 1);

                // The two auto rows size to the number and the details, and the star row takes any
                // leftover height. Column 0 takes all width not used by the fixed 30-unit column.
                var g = new Grid
                {
                    Resources = resources,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Star },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(30) },
                    },

                    Children =
                    {
                        number,
                        details,
                        rightAngle
                    }
                };
                g.SetDynamicResource(VisualElement.StyleProperty, "ValdaDor.Mobile.Controls.Cells.Default.Spaced.Status");

                s.Content = g;

                // Each call builds a new control tree, so every cell gets its own controls.
                return new ViewCell
                {
                    View = s
                };
            }
        }
    }
}
