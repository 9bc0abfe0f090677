// Stand-in for Prism (Prism.Forms), written from this app's calls: the application base that App.xaml
// names, backed by the Unity container.
using Prism.Ioc;

namespace Prism.Unity
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication()
            : this(null)
        {
        }

        protected PrismApplication(IPlatformInitializer platformInitializer)
            : base(platformInitializer)
        {
        }
    }
}
