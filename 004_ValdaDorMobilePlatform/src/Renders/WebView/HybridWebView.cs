/*
 * Extends the Xamarin.Forms web view with a bindable Uri and a single registered callback that
 * receives messages handed in as strings. A string that starts and ends like a JSON object or
 * array is deserialized into a notification through a custom converter; any other string is
 * wrapped as a general notification whose Action is the raw text. Cleanup drops the callback so
 * later messages are ignored.
 */
using Xamarin.Forms;
using System;
using ValdaDor.Mobile.Platform.Services.Logging;
using Newtonsoft.Json;
using ValdaDor.Mobile.Platform.Models.JsonConverters;
using ValdaDor.Mobile.Platform.Models.DataModels.Web.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Web;

namespace ValdaDor.Mobile.Platform.Renders.WebView
{
    public class HybridWebView : Xamarin.Forms.WebView
    {
        private Action<IWebNotifyAction> _action;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: "Uri",
            returnType: typeof(string),
            declaringType: typeof(HybridWebView),
            defaultValue: default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        /// <summary>
        /// Replaces any earlier callback, since only one is held at a time.
        /// </summary>
        public void RegisterAction(Action<IWebNotifyAction> callback)
        {
            _action = callback;
        }

        public void Cleanup()
        {
            _action = null;
        }

        public void InvokeAction(string data)
        {
            try
            {
                if (_action == null || data == null)
                    return;

                // Only the first and last characters are checked, so text like "{abc}" is still
                // parsed as JSON, and the parse failure is caught and logged below rather than
                // thrown.
                if ((data.StartsWith("{") && data.EndsWith("}")) || (data.StartsWith("[") && data.EndsWith("]")))
                {
                    var notification = JsonConvert.DeserializeObject<IWebNotifyAction>(data, new WebNotifyConverter());
                    if (notification != null)
                        _action.Invoke(notification);
                }
                else
                {
                    _action.Invoke(new GeneralWebNotify()
                    {
                        Action = data
                    });
                }
            }
            catch (Exception exc)
            {
                LoggingManager.Current.SendError(exc);
            }
        }
    }
}
