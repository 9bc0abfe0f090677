/*
 * Holds an access token string and its type, with the offsets at which it was issued and at which
 * it expires.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld
{
    public class AccessToken
	{
		public DateTimeOffset ExpiryDate { get; set; }
		public DateTimeOffset IssueDate { get; set; }
		public string Token { get; set; } = string.Empty;
		public string TokenType { get; set; } = string.Empty;
	}
}
