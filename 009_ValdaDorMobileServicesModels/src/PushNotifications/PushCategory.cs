/*
 * A category of push notification, with its id, its name and its category type.
 */
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.PushNotifications
{
    public class PushCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public PushCategoryType Type { get; set; }
    }
}
