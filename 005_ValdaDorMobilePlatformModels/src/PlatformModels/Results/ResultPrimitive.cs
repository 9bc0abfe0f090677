/*
 * Result carrying a value-type payload; the struct constraint means Data can never be null, so on
 * failure it holds whatever value the caller passed in. ToString reports only the flag and
 * UserMessage.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Results
{
    public class ResultPrimitive<TPrimitive> : ResultBase
        where TPrimitive : struct
    {
        public TPrimitive Data { get; set; }

        public ResultPrimitive(bool isSuccess, bool hasCachedData, TPrimitive data, string userMessage, Enums.FailureType failureType = Enums.FailureType.Default, Exception exception = null)
        : base(isSuccess, hasCachedData, userMessage, failureType, exception)
        {
            Data = data;
        }

        public override string ToString() => $"Success: {IsSuccess}, ExceptionMessage: {UserMessage}";
    }
}
