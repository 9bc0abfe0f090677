using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Renders
{
    /// <summary>
    /// Card frame, a type of its own so platform renderers can target it.
    /// </summary>
    public class SelviriaCard : Frame
    {
    }
}
