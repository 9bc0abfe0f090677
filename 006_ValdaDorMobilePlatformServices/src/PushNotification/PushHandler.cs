/*
 * Connects the push plugin's token storage and notification events, and turns each notification's
 * raw data dictionary into a PushDataPayload. Init sets the plugin callbacks: tokens go to and
 * from Preferences, and parsed payloads from received and opened notifications go to
 * AppLinkManager. GetPayload handles the two platforms differently. On iOS it reads one JSON value
 * under "data". On Android it reads flat keys one at a time. Other platforms get null, which the
 * event handlers treat as nothing to route.
 */
using System;
using Plugin.PushNotification;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using Newtonsoft.Json;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ValdaDor.Mobile.Platform.Services.AppLink;
using ValdaDor.Mobile.Services.Models.PushNotifications;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Platform.Services.PushNotification
{
    public class PushHandler : IPushHandler
    {
        public void Init()
        {
            // The token is saved in Preferences under the PushNotificationToken key name, so it
            // survives app restarts.
            CrossPushNotification.Current.SaveToken = (token) =>
            {
                Preferences.Set(CacheStorageKeyType.PushNotificationToken.ToString(), token);
            };

            // Returns an empty string when no token has been saved yet, because that is the
            // default passed to Preferences.Get.
            CrossPushNotification.Current.RetrieveSavedToken = () =>
            {
                var token = Preferences.Get(CacheStorageKeyType.PushNotificationToken.ToString(), "");

                return token;
            };

            CrossPushNotification.Current.OnNotificationAction += (source, args) =>
            {

            };

            // A received notification reaches the app-link handler only when it parses and is
            // flagged silent; any other received payload is ignored here.
            CrossPushNotification.Current.OnNotificationReceived += (source, args) =>
            {
                var payload = GetPayload(args.Data);
                if (payload == null)
                {
                    return;
                }

                if (!payload.Silent)
                {
                    return;
                }


                AppLinkManager.Current.HandlePushNotificationLink(payload);
            };

            CrossPushNotification.Current.OnNotificationDeleted += (source, args) =>
            {
            };

            CrossPushNotification.Current.OnNotificationError += (source, args) =>
            {
            };

            // Opened notifications are routed whatever their Silent flag is, as long as GetPayload
            // returns a payload.
            CrossPushNotification.Current.OnNotificationOpened += (source, args) =>
            {
                var payload = GetPayload(args.Data);

                if (payload == null)
                {
                    return;
                }

                AppLinkManager.Current.HandlePushNotificationLink(payload);
            };
        }

        /// <summary>
        /// Returns null on platforms other than iOS and Android. On iOS it also returns null when
        /// there is no "data" entry or that JSON deserializes to null. Android always gets a
        /// payload, with fields that are missing or fail to parse left as the new instance set
        /// them. Malformed JSON in "data", "Properties" or "CustomPayload" makes JsonConvert throw
        /// rather than return null.
        /// </summary>
        public PushDataPayload GetPayload(IDictionary<string, object> args)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                PushDataPayload Payload = null;
                if (args.TryGetValue("data", out var dataObject))
                {
                    Payload = JsonConvert.DeserializeObject<PushDataPayload>(dataObject.ToString());
                    if (Payload != null && Payload.CustomPayload != null)
                    {
                        // Round-trips CustomPayload through JSON to rebuild it as the concrete
                        // type chosen by CustomPayloadType; for any other type value it keeps what
                        // the first deserialization produced.
                        if (Payload.CustomPayloadType == PushCustomPayloadType.CorporateUpdate)
                        {
                            Payload.CustomPayload = JsonConvert.DeserializeObject<CorporateStatusUpdate>(JsonConvert.SerializeObject(Payload.CustomPayload));
                        }
                        else if (Payload.CustomPayloadType == PushCustomPayloadType.BookingUpdate)
                        {
                            Payload.CustomPayload = JsonConvert.DeserializeObject<BookingStatusUpdate>(JsonConvert.SerializeObject(Payload.CustomPayload));
                        }
                    }
                }

                return Payload;
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                // NOTE: Need to do it this way to avoid undeserialized datakeys which is inconsistent behaviour with iOS

                PushDataPayload Payload = new PushDataPayload();

                // Each recognised key is parsed in its own branch; absent, null or unrecognised
                // keys leave that field untouched.
                foreach (var marshalledDataItem in args)
                {
                    if (marshalledDataItem.Key == "Id" && marshalledDataItem.Value != null)
                    {
                        int id;
                        // A failed parse sets id to 0 and that 0 is still assigned, e.g. an "Id"
                        // of "abc" gives Payload.Id = 0; the bool fields below likewise become
                        // false.
                        int.TryParse(marshalledDataItem.Value.ToString(), out id);
                        Payload.Id = id;

                    }
                    else if (marshalledDataItem.Key == "silent" && marshalledDataItem.Value != null)
                    {
                        bool silent;
                        bool.TryParse(marshalledDataItem.Value.ToString(), out silent);
                        Payload.Silent = silent;
                    }
                    else if (marshalledDataItem.Key == "silencePushIfOpen" && marshalledDataItem.Value != null)
                    {
                        bool silencePushIfOpen;
                        bool.TryParse(marshalledDataItem.Value.ToString(), out silencePushIfOpen);
                        Payload.SilencePushIfOpen = silencePushIfOpen;
                    }
                    else if (marshalledDataItem.Key == "category" && marshalledDataItem.Value != null)
                    {
                        PushCategoryType pushCategory;
                        // This overload is case-sensitive, so the value must match a
                        // PushCategoryType name or numeric value exactly; otherwise the enum's
                        // zero value is assigned.
                        Enum.TryParse(marshalledDataItem.Value.ToString(), out pushCategory);
                        Payload.Category = pushCategory;
                    }
                    else if (marshalledDataItem.Key == "Properties" && marshalledDataItem.Value != null)
                    {
                        Payload.Properties = JsonConvert.DeserializeObject<PushPayload>(marshalledDataItem.Value.ToString());


                    }
                    else if (marshalledDataItem.Key == "AppLink" && marshalledDataItem.Value != null)
                    {
                        Payload.AppLink = marshalledDataItem.Value.ToString();
                    }
                    else if (marshalledDataItem.Key == "CustomPayloadType" && marshalledDataItem.Value != null)
                    {
                        PushCustomPayloadType payloadType;
                        // Case-insensitive, unlike category, so "bookingupdate" parses to
                        // BookingUpdate.
                        var parsed = Enum.TryParse(marshalledDataItem.Value.ToString(), true, out payloadType);
                        Payload.CustomPayloadType = payloadType;
                        // CustomPayload is looked up directly instead of in its own loop branch,
                        // so it is read whichever key the loop reaches first; when absent,
                        // FirstOrDefault gives a default pair whose Value is null.
                        var payloadData = args.FirstOrDefault(x => x.Key == "CustomPayload");
                        // Skipped when the type string failed to parse, so a failed parse never
                        // picks a concrete type.
                        if (payloadData.Value != null && parsed)
                        {
                            if (payloadType == PushCustomPayloadType.CorporateUpdate)
                            {
                                Payload.CustomPayload = JsonConvert.DeserializeObject<CorporateStatusUpdate>(payloadData.Value.ToString());
                            }
                            else if (payloadType == PushCustomPayloadType.BookingUpdate)
                            {
                                Payload.CustomPayload = JsonConvert.DeserializeObject<BookingStatusUpdate>(payloadData.Value.ToString());
                            }
                        }
                    }
                }

                return Payload;
            }

            return null;
        }
    }
}
