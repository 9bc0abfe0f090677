/*
 * Common outcome shape for the result types here: a success flag, a cached-data flag, a
 * user-facing message, a failure category that defaults to Default, and an optional exception, all
 * settable after construction.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Results
{
    public class ResultBase
    {
        public ResultBase(bool isSuccess, bool hasCachedData, string userMessage, Enums.FailureType failureType = Enums.FailureType.Default, Exception exception = null)
        {
            IsSuccess = isSuccess;
            HasCachedData = hasCachedData;
            UserMessage = userMessage;
            FailureType = failureType;
            Exception = exception;
        }

        public bool IsSuccess { get; set; }
        /// <summary>
        /// Computed on every read, so it always mirrors IsSuccess, even after IsSuccess is
        /// reassigned.
        /// </summary>
        public bool HasFailed { get => !IsSuccess; }
        public bool HasCachedData { get; set; }
        public string UserMessage { get; set; }
        public Enums.FailureType FailureType { get; set; }
        public Exception Exception { get; set; }

        public override string ToString() => $"Success: {IsSuccess}, ExceptionMessage: {UserMessage}";
    }
}
