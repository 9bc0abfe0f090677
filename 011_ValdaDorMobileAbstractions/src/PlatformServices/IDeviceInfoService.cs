namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Device-level actions the shared code cannot take itself, such as closing the app.
    /// </summary>
    public interface IDeviceInfoService
    {
        void CloseApplication();
    }
}
