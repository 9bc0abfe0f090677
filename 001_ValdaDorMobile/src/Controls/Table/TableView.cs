using Xamarin.Forms;

namespace ValdaDor.Mobile.Controls.Table
{
    /// <summary>
    /// A table view whose row separators take a set colour.
    /// </summary>
    public class TableView : Xamarin.Forms.TableView
    {
        public static readonly BindableProperty SeparatorColorProperty =
            BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(TableView), Color.Default);

        public Color SeparatorColor
        {
            get => (Color)GetValue(SeparatorColorProperty);
            set => SetValue(SeparatorColorProperty, value);
        }
    }
}
