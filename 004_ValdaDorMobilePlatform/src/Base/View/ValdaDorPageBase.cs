using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Base.View
{
    /// <summary>
    /// Non-generic root of ValdaDorPageBase&lt;TViewModel&gt;; XAML can reference it without type
    /// arguments.
    /// </summary>
    public class ValdaDorPageBase : ContentPage
    {
    }
}
