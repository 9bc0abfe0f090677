using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    /// <summary>
    /// The loaders of the receipt row, its group header and its swipe view, used by the code build in
    /// MyReceiptsListPage.Layout.cs. A tapped row opens the receipt, or is picked while a claim line
    /// is choosing its receipt; the swipe view is the one MyReceiptsListPage.SwipeTemplate.cs builds.
    /// </summary>
    public partial class MyReceiptsListPage : ValdaDorPageBase<MyReceiptsListViewModel>
    {
        private sealed class ItemTemplateLoader
        {
            internal object[] parentValues;
            internal MyReceiptsListPage root;

            internal object LoadDataTemplate()
            {
                var name = new Label { Style = (Style)root.GetStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph") };
                name.SetBinding(Label.TextProperty, "CleanName");
                var open = new TapGestureRecognizer();
                open.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditItemClickCommand", source: root));
                open.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                name.GestureRecognizers.Add(open);

                var select = new Button { Text = "Select" };
                select.SetBinding(Button.CommandProperty, new Binding("BindingContext.SelectItemClickCommand", source: root));
                select.SetBinding(Button.CommandParameterProperty, ".");
                select.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsSelectingReceipt", source: root));
                return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { name, select } };
            }
        }

        private sealed class GroupHeaderTemplateLoader
        {
            internal object[] parentValues;
            internal MyReceiptsListPage root;

            internal object LoadDataTemplate()
            {
                var key = new Label { Style = (Style)root.GetStaticResource("ValdaDor.Mobile.Controls.Label.SubHeading") };
                key.SetBinding(Label.TextProperty, "Key");
                return key;
            }
        }

        private sealed class RightSwipeTemplateLoader
        {
            internal object[] parentValues;
            internal MyReceiptsListPage root;

            internal object LoadDataTemplate() => root.LoadDataTemplate();
        }
    }
}
