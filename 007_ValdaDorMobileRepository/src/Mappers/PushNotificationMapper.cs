using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;
using PlatformHelpers = ValdaDor.Mobile.Platform.Models.Helpers;
using ServicesEnums = ValdaDor.Mobile.Services.Models.Enums;
using ServicesPush = ValdaDor.Mobile.Services.Models.PushNotifications;

namespace ValdaDor.Mobile.Repository.Mappers
{
    /// <summary>
    /// Turns a flat notification list into per-category groups with totals, unread counts and a
    /// last-message preview.
    /// </summary>
    public class PushNotificationMapper : BaseMapper
    {
        public static Result<List<Platform.Models.DataModels.PushNotifications.PushNotificationGroup>> GetMessageListResponseListToSuccess(List<Services.Models.PushNotifications.PushNotification> response)
        {
            if (response != null)
            {
                var result = new List<Platform.Models.DataModels.PushNotifications.PushNotificationGroup>();


                // The sort runs before grouping, so each group keeps ascending LastUpdated order.
                // A null Category on any item throws here. Groups are keyed by Category.Type
                // alone, so categories that share a Type are merged.
                foreach (var g in response.OrderBy(x => x.LastUpdated).GroupBy(x => x.Category.Type))
                {
                    // Id and Name come from the first item of the group only. Other items in the
                    // same Type with a different Id or Name are not reflected.
                    var first = g.First();
                    var group = new Platform.Models.DataModels.PushNotifications.PushNotificationGroup()
                    {
                        Category = new Platform.Models.DataModels.PushNotifications.PushCategory()
                        {
                            Id = first.Category.Id,
                            Name = first.Category.Name,
                            Type = Platform.Models.Helpers.Enums.PushEnumConversion.PushCategoryTypeToData(first.Category.Type)
                        },
                        Notifications = new ObservableCollection<Platform.Models.DataModels.PushNotifications.PushNotification>(g.Select(x => new Platform.Models.DataModels.PushNotifications.PushNotification
                        {
                            Id = x.Id,
                            Subject = x.Subject,
                            Body = x.Body,
                            AppLinkId = x.AppLinkId,
                            AppLink = x.AppLink,
                            DateCreated = x.DateCreated,
                            LastUpdated = x.LastUpdated,
                            IsRead = x.IsRead,
                            ReadTimestamp = x.ReadTimestamp,
                            Payload = x.Payload == null ? null : new PushPayload
                            {
                                PushId = x.Payload.PushId,
                                CartId = x.Payload.CartId,
                                CartGuid = x.Payload.CartGuid,
                                CartItemNumber = x.Payload.CartItemNumber,
                                DocumentId = x.Payload.DocumentId,
                                ApprovalGuid = x.Payload.ApprovalGuid,
                                FeedbackGuid = x.Payload.FeedbackGuid,
                                TransferUpdateId = x.Payload.TransferUpdateId
                            },
                            CanNavigate = x.Payload != null && !x.Payload.CartId.HasValue && !x.Payload.CartGuid.HasValue && !x.Payload.CartItemNumber.HasValue && !x.Payload.DocumentId.HasValue && !x.Payload.ApprovalGuid.HasValue && !x.Payload.FeedbackGuid.HasValue && !x.Payload.TransferUpdateId.HasValue ? false : true
                        }))
                    };

                    // Count and UnReadCount are taken from the mapped collection, so they match
                    // what the group shows at mapping time. They do not update if items are later
                    // marked read.
                    group.Count = group.Notifications.Count;
                    group.UnReadCount = group.Notifications.Count(x => !x.IsRead);
                    // First() is the item with the lowest LastUpdated in the group, because of the
                    // ascending sort above. A group always has at least one item, so First()
                    // cannot throw.
                    group.LastMessageReceived = group.Notifications.First().Body;
                    group.LastMessageReceivedDate = group.Notifications.First().DateCreated;

                    result.Add(group);
                }

                // Groups are ordered newest first by the DateCreated chosen above. That date can
                // differ from the LastUpdated used for ordering inside a group.
                var output = result.OrderByDescending(x => x.LastMessageReceivedDate).ToList();

                return new Result<List<Platform.Models.DataModels.PushNotifications.PushNotificationGroup>>(true, false, output, "Push Notifications Successfully mapped");
            }

            // Only a null input reaches this. An empty list still returns a successful, empty
            // group list.
            return new Result<List<Platform.Models.DataModels.PushNotifications.PushNotificationGroup>>(false, false, null, "Response was empty");

        }

        public static Result<List<PushNotificationGroup>> GetMessageListResponseListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<PushNotificationGroup>>(false, false, null, userMessage, failureType, exception);
        }
    }
}
