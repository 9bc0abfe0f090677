/*
 * Signals a failure to save a file and can wrap the underlying exception. The protected
 * constructor and GetObjectData let the exception be rebuilt from serialized data; they add no
 * fields and defer entirely to the base class.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ValdaDor.Mobile.Platform.Models.Exceptions
{
	[Serializable]
	public class SaveFileException : Exception
	{
		public SaveFileException(string message) : base(message)
		{
		}

		public SaveFileException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected SaveFileException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
	}
}
