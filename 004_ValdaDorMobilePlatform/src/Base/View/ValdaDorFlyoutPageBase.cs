using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Base.View
{
    /// <summary>
    /// Non-generic root of ValdaDorFlyoutPageBase&lt;TViewModel&gt;; XAML can reference it without
    /// type arguments.
    /// </summary>
    public class ValdaDorFlyoutPageBase : FlyoutPage
    {
    }
}
