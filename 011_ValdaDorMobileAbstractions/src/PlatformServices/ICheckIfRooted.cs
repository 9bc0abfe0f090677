namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Tells whether the device is rooted or jailbroken, so the app can refuse to run on it.
    /// </summary>
    public interface ICheckIfRooted
    {
        bool IsRooted();
    }
}
