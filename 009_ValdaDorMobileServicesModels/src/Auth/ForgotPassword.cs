/*
 * Forgot-password model that holds only a message string.
 */
namespace ValdaDor.Mobile.Services.Models.Auth
{
    public class ForgotPassword
    {
		public string Message { get; set; }
	}
}
