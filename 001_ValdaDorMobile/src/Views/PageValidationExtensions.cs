using System.Threading.Tasks;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views
{
    /// <summary>
    /// Moves a form page to the field its view model names as the first one in error.
    /// </summary>
    public static class PageValidationExtensions
    {
        /// <summary>
        /// Reads FirstErrorName from the page's view model, scrolls the enclosing ScrollView to the
        /// view of that x:Name and focuses it. Does nothing when the name or the view is missing.
        /// </summary>
        public static async Task FocusOnError(this Page page)
        {
            var context = page.BindingContext;
            var name = context?.GetType().GetProperty("FirstErrorName")?.GetValue(context) as string;
            if (string.IsNullOrEmpty(name) || !(page.FindByName(name) is VisualElement element))
                return;

            for (var parent = element.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is ScrollView scrollView)
                {
                    await scrollView.ScrollToAsync(element, ScrollToPosition.Start, true);
                    break;
                }
            }

            element.Focus();
        }
    }
}
