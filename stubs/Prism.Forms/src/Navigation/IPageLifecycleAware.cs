// Stand-in for Prism (Prism.Forms), written from this app's calls: a view model told when its page
// appears and disappears.
namespace Prism.AppModel
{
    public interface IPageLifecycleAware
    {
        void OnAppearing();

        void OnDisappearing();
    }
}
