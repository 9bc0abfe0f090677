/*
 * Login outcome built on ResultBase: it adds the logged-in user, a new-version flag and a
 * push-notification failure message. The constructor always passes false for cached data and no
 * exception, and resets the push message to empty; RequiresNewVersion stays false until set.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Results
{
    public class LoginResult : ResultBase
    {
        public LoginResult(bool isSuccess, CurrentLoggedInUser currentLoggedInUser, string userMessage, Enums.FailureType failureType = Enums.FailureType.Default)
            : base(isSuccess, false, userMessage, failureType)
        {
            CurrentLoggedInUser = currentLoggedInUser;
            PushNotificationFailureMessage = "";
        }

        public CurrentLoggedInUser CurrentLoggedInUser { get; set; }
        public bool RequiresNewVersion { get; set; }
        public string PushNotificationFailureMessage { get; set; }

        public override string ToString() => $"Success: {IsSuccess}, ExceptionMessage: {UserMessage}";
    }
}
