/*
 * Password change model with the old and new passwords and a message.
 */
namespace ValdaDor.Mobile.Services.Models.Auth
{
    public class UpdatePassword
    {
		public string Message { get; set; }
        public string NewPassword { get; set; }
        public string OldPassword { get; set; }
	}
}
