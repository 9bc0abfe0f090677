/*
 * Result envelope for service calls, holding a code, message, outcome type and validation errors,
 * with a generic subtype that also carries a payload.
 */
using System.Collections.Generic;

using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Validation;

namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class RequestOutcome
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public OutcomeType Type { get; set; }
        /// <summary>
        /// There is no initializer, so Errors stays null unless it is assigned.
        /// </summary>
        public List<ValidationError> Errors { get; set; }
    }

    public class RequestOutcome<TData> : RequestOutcome where TData : new()
    {
        /// <summary>
        /// Filled with new TData() at construction, which is why TData must have a parameterless
        /// constructor; Data stays non-null unless a caller sets it to null.
        /// </summary>
        public TData Data { get; set; } = new TData();
    }
}
