using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Base.View
{
    /// <summary>
    /// Non-generic root of ValdaDorPageBase&lt;TViewModel&gt;; XAML can reference it without type
    /// arguments.
    /// </summary>
    public class ValdaDorPageBase : ContentPage
    {
        /// <summary>Binds a property of the page to a path of its binding context, as pages built in code call it.</summary>
        protected void SetBinding(BindableProperty targetProperty, string path) => SetBinding(targetProperty, new Binding(path));
    }
}
