/*
 * String template code constants; only one is defined.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public static class TemplateCodes
    {
		public const string CompanyUserAttachment = "CUA";
	}
}
