/*
 * A web notification action that names an attachment to download by its Guid, which stays
 * Guid.Empty until set.
 */
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Web.Interfaces;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Web
{
	public class DownloadAttachmentWebNotify : IWebNotifyAction
	{
		public string Action { get; set; } = "";
		public Guid AttachmentGuid { get; set; }
	}
}
