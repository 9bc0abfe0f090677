
namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Hooks the push notification plug-in events up to the app.
    /// </summary>
    public interface IPushHandler
    {
        void Init();
    }
}
