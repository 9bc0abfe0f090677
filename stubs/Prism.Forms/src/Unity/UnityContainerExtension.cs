// Stand-in for Prism (Prism.Forms), written from this app's calls: the container registry and
// provider, handing registration and resolution on to the served Unity container, and the
// navigation and dialog names recorded by RegisterForNavigation and RegisterDialog.
using System;
using System.Collections.Generic;
using Prism.Ioc;
using Prism.Navigation;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    internal sealed class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        internal sealed class Registration
        {
            public Registration(Type view, Type viewModel)
            {
                View = view;
                ViewModel = viewModel;
            }

            public Type View { get; }
            public Type ViewModel { get; }
        }

        private readonly Dictionary<string, Registration> _pages = new Dictionary<string, Registration>();
        private readonly Dictionary<string, Registration> _dialogs = new Dictionary<string, Registration>();
        private readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();

        public UnityContainerExtension()
        {
            Instance = new UnityContainer();
        }

        public IUnityContainer Instance { get; }

        public void RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
        }

        public void RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            record(_pages, typeof(TView), null, name);
        }

        public void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page where TViewModel : class
        {
            record(_pages, typeof(TView), typeof(TViewModel), name);
        }

        public void RegisterDialog<TView, TViewModel>(string name = null) where TView : View where TViewModel : class
        {
            record(_dialogs, typeof(TView), typeof(TViewModel), name);
        }

        /// <summary>
        /// Names and view models are kept only in these dictionaries. Prism instead registers the
        /// page with the container under its name and gives the view-model pairing to
        /// ViewModelLocationProvider.
        /// </summary>
        private void record(Dictionary<string, Registration> names, Type view, Type viewModel, string name)
        {
            name = string.IsNullOrEmpty(name) ? view.Name : name;
            names[name] = new Registration(view, viewModel);
            if (viewModel != null)
                _viewModels[view] = viewModel;
            if (!_names.ContainsKey(view))
                _names[view] = name;
        }

        public object Resolve(Type type)
        {
            return Instance.Resolve(type);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        /// <summary>
        /// Resolves a view model, giving its constructor the navigation service of its own page.
        /// </summary>
        internal object ResolveViewModel(Type viewModelType, INavigationService navigationService)
        {
            return Instance.Resolve(viewModelType, new DependencyOverride(typeof(INavigationService), navigationService));
        }

        internal Registration GetPage(string name)
        {
            if (_pages.TryGetValue(name, out var registration))
                return registration;
            throw new KeyNotFoundException($"No page is registered for navigation under the name '{name}'.");
        }

        internal Registration GetDialog(string name)
        {
            if (_dialogs.TryGetValue(name, out var registration))
                return registration;
            throw new KeyNotFoundException($"No dialog is registered under the name '{name}'.");
        }

        internal Type GetViewModelType(Type viewType)
        {
            return _viewModels.TryGetValue(viewType, out var viewModel) ? viewModel : null;
        }

        /// <summary>The name a page type was registered under, or its class name.</summary>
        internal string GetName(Type viewType)
        {
            return _names.TryGetValue(viewType, out var name) ? name : viewType.Name;
        }
    }
}
