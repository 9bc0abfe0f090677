/*
 * Pairs a property name with a list of messages for it.
 */
using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Validation
{
    public class ValidationError
    {
        public string PropertyName { get; set; }
        public List<string> Message { get; set; }
    }
}
