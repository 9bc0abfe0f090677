// Stand-in for Prism (Prism.Forms), written from this app's calls: the application start. It builds
// the container, registers the navigation and dialog services, runs the platform initializer's and
// then the app's RegisterTypes, and calls OnInitialized.
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Prism.Unity;
using Unity;
using Xamarin.Forms;

namespace Prism
{
    public abstract class PrismApplicationBase : Application
    {
        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            var container = new UnityContainerExtension();
            ContainerExtension = container;

            // The services that every view model can ask for in its constructor. A navigation
            // service resolved this way is bound to no page and works from the current one.
            container.Instance.RegisterFactory<INavigationService>(c => new PageNavigationService(container, null));
            container.RegisterInstance(typeof(IPageDialogService), new PageDialogService());
            container.RegisterInstance(typeof(IDialogService), new DialogService(container));

            platformInitializer?.RegisterTypes(container);
            RegisterTypes(container);

            NavigationService = new PageNavigationService(container, null);
            OnInitialized();
        }

        /// <summary>The running application, as Application.Current.</summary>
        public new static PrismApplicationBase Current => Application.Current as PrismApplicationBase;

        internal UnityContainerExtension ContainerExtension { get; }

        public IContainerProvider Container => ContainerExtension;

        /// <summary>Navigates from the current page; absolute paths replace MainPage.</summary>
        public INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }

    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    /// <summary>
    /// A view model that learns whether its tab is the selected one.
    /// </summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }
    }
}
