using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValdaDor.Mobile.Platform.Models.DataModels.Web;
using ValdaDor.Mobile.Platform.Models.DataModels.Web.Interfaces;

namespace ValdaDor.Mobile.Platform.Models.JsonConverters
{
    /// <summary>
    /// Reads a web page's notification into the matching IWebNotifyAction: a message carrying an
    /// AttachmentGuid becomes a DownloadAttachmentWebNotify, any other a GeneralWebNotify.
    /// Property names match in any case. Writing uses the default serializer.
    /// </summary>
    public class WebNotifyConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IWebNotifyAction);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            var json = JObject.Load(reader);
            IWebNotifyAction notification = json.GetValue(nameof(DownloadAttachmentWebNotify.AttachmentGuid), StringComparison.OrdinalIgnoreCase) != null
                ? new DownloadAttachmentWebNotify()
                : new GeneralWebNotify();

            serializer.Populate(json.CreateReader(), notification);
            return notification;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
