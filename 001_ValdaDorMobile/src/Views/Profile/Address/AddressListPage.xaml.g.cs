using Syncfusion.XForms.Border;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Profile.Address
{
    public partial class AddressListPage : ValdaDor.Mobile.Platform.Base.View.ValdaDorPageBase<ValdaDor.Mobile.Platform.ViewModels.Profile.Address.AddressListViewModel>
    {
        private sealed partial class AddressTemplate
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Cells.Default.Grid")
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

                var headingLabel = new Label
                {
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Cells.Default.Heading")
                };
                headingLabel.SetBinding(Label.TextProperty, new Binding(nameof(UserAddress.FullAddress)));
                Grid.SetRow(headingLabel, 0);
                Grid.SetColumn(headingLabel, 0);
                grid.Children.Add(headingLabel);

                var detailLayout = new StackLayout
                {
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Cells.SmallDetail.StackLayout")
                };
                detailLayout.Children.Add(CreateDetailLabel(nameof(UserAddress.TypeDesc), null));
                detailLayout.Children.Add(CreateDetailLabel(nameof(UserAddress.Suburb), null));
                detailLayout.Children.Add(CreateDetailLabel(nameof(UserAddress.City), null));
                detailLayout.Children.Add(CreateDetailLabel(nameof(UserAddress.Type), "Type: {0}"));
                Grid.SetRow(detailLayout, 1);
                Grid.SetColumn(detailLayout, 0);
                grid.Children.Add(detailLayout);

                var arrowLabel = new Label
                {
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Cells.Default.RightAngle"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(arrowLabel, 0);
                Grid.SetRowSpan(arrowLabel, 3);
                Grid.SetColumn(arrowLabel, 1);
                grid.Children.Add(arrowLabel);

                var border = new SfBorder
                {
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Card.Default.NoShadow"),
                    Content = grid
                };
                return border;
            }

            private static Label CreateDetailLabel(string path, string stringFormat)
            {
                var label = new Label
                {
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
                };
                label.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding(path, converter: (IValueConverter)FindResource("IsStringEmptyValueConverter")));
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                return label;
            }

            private static object FindResource(string key)
            {
                return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value)
                    ? value
                    : null;
            }
        }
    }
}
