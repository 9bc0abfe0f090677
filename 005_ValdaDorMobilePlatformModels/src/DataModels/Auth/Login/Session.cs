/*
 * Describes a session by its guid, its token text, an active flag, and its creation and expiry
 * times.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login
{
	public class Session
	{
        public Guid Gid { get; set; }
		public string Token { get; set; } = string.Empty;
        public bool IsActive { get; set; }
		/// <summary>
		/// The class does not compare these times with the clock or with IsActive.
		/// </summary>
		public DateTime TimeCreated { get; set; }
		public DateTime TimeExpire { get; set; }
	}
}
