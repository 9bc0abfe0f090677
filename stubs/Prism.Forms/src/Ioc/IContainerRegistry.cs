// Stand-in for Prism (Prism.Forms), written from this app's calls: what the app and the platform
// initializer register, and what they resolve.
using System;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        /// <summary>Registers one shared instance, handed out on every resolve of the type.</summary>
        void RegisterInstance(Type type, object instance);

        /// <summary>Registers a page for navigation under its class name, or the given name.</summary>
        void RegisterForNavigation<TView>(string name = null) where TView : Page;

        /// <summary>
        /// Registers a page for navigation, with the view model that is created for it.
        /// </summary>
        void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page where TViewModel : class;

        /// <summary>Registers a dialog view and its view model, shown by IDialogService.</summary>
        void RegisterDialog<TView, TViewModel>(string name = null) where TView : View where TViewModel : class;
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);

        T Resolve<T>();
    }
}
