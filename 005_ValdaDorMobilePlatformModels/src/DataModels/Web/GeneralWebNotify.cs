/*
 * A web notification that carries only its action string, empty by default.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Web.Interfaces;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Web
{
	public class GeneralWebNotify : IWebNotifyAction
	{
		public string Action { get; set; } = "";
	}
}
