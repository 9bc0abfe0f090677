using Xamarin.Forms;

namespace ValdaDor.Mobile.Controls.General
{
    /// <summary>
    /// A thin horizontal divider; the line styles (ValdaDor.Mobile.Controls.Line.Horizontal...)
    /// give its colour and height.
    /// </summary>
    public class HorizontalLineControl : BoxView
    {
        public HorizontalLineControl()
        {
            HeightRequest = 1;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
