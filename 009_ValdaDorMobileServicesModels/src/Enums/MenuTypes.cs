/*
 * Menu kinds. Tabs is the only value and is fixed at 30.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum MenuTypes : short
    {
		Tabs = 30
	}
}
