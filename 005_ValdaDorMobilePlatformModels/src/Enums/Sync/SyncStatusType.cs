/*
 * Sync states where Successful is 0, so a status left unset reads as successful.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums.Sync
{
    public enum SyncStatusType : short
    {
        Successful = 0,
        Syncing = 1,
        RequiresSync = 2,
        Failed = 3
    }
}
