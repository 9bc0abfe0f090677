/*
 * Result carrying a string payload, stored unchanged, so Data may be null or empty whatever
 * IsSuccess says; ToString reports only the flag and UserMessage.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Results
{
    public class ResultString : ResultBase
    {
        public string Data { get; set; }

        public ResultString(bool isSuccess, bool hasCachedData, string data, string userMessage, Enums.FailureType failureType = Enums.FailureType.Default, Exception exception = null)
        : base(isSuccess, hasCachedData, userMessage, failureType, exception)
        {
            Data = data;
        }

        public override string ToString() => $"Success: {IsSuccess}, ExceptionMessage: {UserMessage}";
    }
}
