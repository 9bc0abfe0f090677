/*
 * Failure kinds run contiguously from 0 to 10; Default is 0, so a failure left unset reads as
 * Default rather than as a specific exception kind.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums
{
    public enum FailureType
    {
        Default = 0,
        ClientException = 1,
        ServerException = 2,
        ServiceClientException = 3,
        Exception = 4,
        Offline = 5,
        OAuthAuthorizationException = 6,
        BlockedAccountException = 7,
        ServerOfflineException = 8,
        CustomMessageException = 9,
        ServiceTimeoutException = 10
    }
}
