/*
 * Exposes a single Action string for a web notification.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Web.Interfaces
{
    public interface IWebNotifyAction
    {
        string Action { get; set; }
    }
}
