/*
 * Generic result carrying a reference-type payload; TData must be a class with a parameterless
 * constructor. Data is stored exactly as given, so it can be null even when IsSuccess is true.
 * ToString shows only the success flag and UserMessage.
 */
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using System;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Results
{
    public class Result<TData> : ResultBase
        where TData : class, new()
    {
        public Result(bool isSuccess, bool hasCachedData, TData data, string userMessage, FailureType failureType = FailureType.Default, Exception exception = null)
        : base(isSuccess, hasCachedData, userMessage, failureType, exception)
        {
            Data = data;
        }

        public TData Data { get; set; }

        public override string ToString() => $"Success: {IsSuccess}, ExceptionMessage: {UserMessage}";
    }
}
