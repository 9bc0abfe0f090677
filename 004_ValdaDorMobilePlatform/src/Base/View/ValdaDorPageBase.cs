using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Base.View
{
    /// <summary>
    /// Non-generic root of ValdaDorPageBase&lt;TViewModel&gt;; XAML can reference it without type
    /// arguments.
    /// </summary>
    public class ValdaDorPageBase : ContentPage
    {
        // The page state that pages built in code bind to their view model: the title and the
        // navigation bar follow it; the loading, no-content and content states are kept.
        public static readonly BindableProperty PageTitleProperty = BindableProperty.Create("PageTitle", typeof(string), typeof(ValdaDorPageBase),
            propertyChanged: (page, old, value) => ((Page)page).Title = (string)value);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.Create("HasBackButton", typeof(bool), typeof(ValdaDorPageBase), true,
            propertyChanged: (page, old, value) => NavigationPage.SetHasBackButton((Page)page, (bool)value));
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.Create("HasNavigationBar", typeof(bool), typeof(ValdaDorPageBase), true,
            propertyChanged: (page, old, value) => NavigationPage.SetHasNavigationBar(page, (bool)value));
        public static readonly BindableProperty IsLoadingVisibleProperty = BindableProperty.Create("IsLoadingVisible", typeof(bool), typeof(ValdaDorPageBase));
        public static readonly BindableProperty IsNoContentVisibleProperty = BindableProperty.Create("IsNoContentVisible", typeof(bool), typeof(ValdaDorPageBase));
        // The path form that pages built in code call from inside the page.
        protected void SetBinding(BindableProperty property, string path) => SetBinding(property, new Binding(path));

        public static readonly BindableProperty IsContentVisibleProperty = BindableProperty.Create("IsContentVisible", typeof(bool), typeof(ValdaDorPageBase), true);
    }
}
