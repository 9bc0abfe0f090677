using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Base.View
{
    /// <summary>
    /// Non-generic root of ValdaDorPageBase&lt;TViewModel&gt;; XAML can reference it without type
    /// arguments. A page built in code binds its view model's page state to these properties; the
    /// page title becomes the page's Title.
    /// </summary>
    public class ValdaDorPageBase : ContentPage
    {
        // The page state that pages built in code bind to their view model: the title and the
        // navigation bar follow it; the loading, no-content and content states are kept.
        public static readonly BindableProperty PageTitleProperty = BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(ValdaDorPageBase),
            propertyChanged: (page, old, value) => ((Page)page).Title = (string)value);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.Create(nameof(HasBackButton), typeof(bool), typeof(ValdaDorPageBase), true,
            propertyChanged: (page, old, value) => NavigationPage.SetHasBackButton((Page)page, (bool)value));
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.Create(nameof(HasNavigationBar), typeof(bool), typeof(ValdaDorPageBase), true,
            propertyChanged: (page, old, value) => NavigationPage.SetHasNavigationBar(page, (bool)value));
        public static readonly BindableProperty IsLoadingVisibleProperty = BindableProperty.Create(nameof(IsLoadingVisible), typeof(bool), typeof(ValdaDorPageBase));
        public static readonly BindableProperty IsNoContentVisibleProperty = BindableProperty.Create(nameof(IsNoContentVisible), typeof(bool), typeof(ValdaDorPageBase));
        public static readonly BindableProperty IsContentVisibleProperty = BindableProperty.Create(nameof(IsContentVisible), typeof(bool), typeof(ValdaDorPageBase), true);

        public string PageTitle { get => (string)GetValue(PageTitleProperty); set => SetValue(PageTitleProperty, value); }
        public bool HasBackButton { get => (bool)GetValue(HasBackButtonProperty); set => SetValue(HasBackButtonProperty, value); }
        public bool HasNavigationBar { get => (bool)GetValue(HasNavigationBarProperty); set => SetValue(HasNavigationBarProperty, value); }
        public bool IsLoadingVisible { get => (bool)GetValue(IsLoadingVisibleProperty); set => SetValue(IsLoadingVisibleProperty, value); }
        public bool IsNoContentVisible { get => (bool)GetValue(IsNoContentVisibleProperty); set => SetValue(IsNoContentVisibleProperty, value); }
        public bool IsContentVisible { get => (bool)GetValue(IsContentVisibleProperty); set => SetValue(IsContentVisibleProperty, value); }

        /// <summary>
        /// Binds a property of the page to a path of its view model (the path form that pages
        /// built in code call).
        /// </summary>
        public void SetBinding(BindableProperty targetProperty, string path) => SetBinding(targetProperty, new Binding(path));
    }
}
