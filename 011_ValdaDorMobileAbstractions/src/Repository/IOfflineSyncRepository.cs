
namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Sends work that was done offline to the server once the device is online again.
    /// </summary>
    public interface IOfflineSyncRepository
    {
    }
}
