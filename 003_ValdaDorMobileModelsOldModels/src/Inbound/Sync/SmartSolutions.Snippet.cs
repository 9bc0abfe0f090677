/*
 * Carries the service name returned by a synchronisation list call.
 */
namespace ValdaDor.Mobile.Models.Old.Models.Inbound.Sync
{
    public class SynchronisationListResponseModel
    {
        public string ServiceName { get; set; }
    }

}
