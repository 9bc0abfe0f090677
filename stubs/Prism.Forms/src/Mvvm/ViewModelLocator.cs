// Stand-in for Prism (Prism.Forms), written from this app's calls: AutowireViewModel gives a page or
// dialog view the view model registered with it, resolved from the container with a navigation
// service bound to that page.
using Prism.Common;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false,
                propertyChanged: onAutowireViewModelChanged);

        public static bool GetAutowireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutowireViewModelProperty);
        }

        public static void SetAutowireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutowireViewModelProperty, value);
        }

        private static void onAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool)newValue)
                Autowire(bindable);
        }

        /// <summary>
        /// Sets the BindingContext to a new instance of the view model registered for the view's
        /// type. A view with no registered view model keeps its BindingContext.
        /// </summary>
        internal static void Autowire(BindableObject view)
        {
            var container = PrismApplicationBase.Current?.ContainerExtension;
            var viewModelType = container?.GetViewModelType(view.GetType());
            if (viewModelType != null)
                view.BindingContext = container.ResolveViewModel(viewModelType, new PageNavigationService(container, view as Page));

            if (view is Page page)
                PageUtilities.HookLifecycle(page);
        }
    }
}
