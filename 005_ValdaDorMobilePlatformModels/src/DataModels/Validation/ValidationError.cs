/*
 * Pairs a property name with the list of messages reported for it; both start non-null.
 */
using System.Collections.Generic;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Validation
{
	public class ValidationError
	{
		public string PropertyName { get; set; } = "";
		public List<string> Message { get; set; } = new List<string>();
	}
}
