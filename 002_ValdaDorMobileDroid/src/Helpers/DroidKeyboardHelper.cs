using Prism.Common;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Droid.Helpers
{
    /// <summary>
    /// The soft keyboard stays up while a view of the shown page has focus; hiding it takes that
    /// focus away.
    /// </summary>
    public class DroidKeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            var page = PageUtilities.GetCurrentPage(Application.Current?.MainPage);
            if (page != null)
                unfocus(page);
        }

        private static void unfocus(Element element)
        {
            if (element is VisualElement visualElement && visualElement.IsFocused)
                visualElement.Unfocus();

            foreach (var child in ((IElementController)element).LogicalChildren)
                unfocus(child);
        }
    }
}
