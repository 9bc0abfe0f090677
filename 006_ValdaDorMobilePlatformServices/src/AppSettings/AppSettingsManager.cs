/*
 * Loads a JSON settings file embedded as a resource in the running Prism application's assembly,
 * picking the resource by the assembly's build configuration. It exposes values through a
 * colon-separated path indexer. One instance is created on first access to Settings. The
 * constructor parses the JSON before reading the environment key through that indexer, so the
 * order matters. Errors are sent to the logging manager and leave the settings empty.
 */
using System;
using System.IO;
using System.Reflection;
using Prism;
using Prism.Ioc;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Environment;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Helpers;
using ValdaDor.Mobile.Platform.Services.Logging;
using Newtonsoft.Json.Linq;

namespace ValdaDor.Mobile.Platform.Services.AppSettings
{
    public class AppSettingsManager
    {
        private static AppSettingsManager _instance;
        public const string CallbackScheme = "co.za.valdador";
        private const string FileName = "appsettings.{configuration}.json";
        private JObject _secrets;
        public EnvironmentType Environment { get; }

        private void sendErrorReport(Exception ex)
        {
            LoggingManager.Current.SendError(ex, new System.Collections.Generic.List<string>() { "PlatformService" });
        }

        private AppSettingsManager()
        {
            try
            {
                var assembly = Prism.PrismApplicationBase.Current?.GetType().GetTypeInfo().Assembly;
                if (assembly == null)
                    return;

                var info = assembly.GetCustomAttribute<AssemblyConfigurationAttribute>();
                // For an assembly named App built with configuration Debug, this gives
                // "App.appsettings.Debug.json".
                var fileString = $"{assembly.GetName().Name}.{FileName.Replace("{configuration}", info?.Configuration)}";

                var stream = assembly.GetManifestResourceStream(fileString);
                if (stream == null)
                    return;

                using (StreamReader reader = new StreamReader(stream))
                {
                    try
                    {
                        string result = reader.ReadToEnd();
                        _secrets = JObject.Parse(result);

                        // Only the first comma-separated part is used. A missing key returns "",
                        // which splits into one empty element.
                        string[] values = this["AppSettings:General:EnvironmentKey"].Split(',');
                        Environment = SystemEnumConversion.StringToEnvironmentType(values[0]);
                    }
                    catch (Exception ex)
                    {
                        sendErrorReport(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
            }
        }

        public static AppSettingsManager Settings
        {
            get
            {
                // An instance whose constructor returned early is still cached, so the resource is
                // never looked up again.
                if (_instance == null)
                {
                    _instance = new AppSettingsManager();
                }
                return _instance;
            }
        }

        public string this[string name]
        {
            get
            {
                try
                {
                    string[] keys = name.Split(':');
                    // "A:B:C" walks _secrets["A"]["B"]["C"]. Any missing segment becomes null and
                    // ends as "".
                    var json = _secrets?[keys[0]];
                    if (json == null)
                    {
                        return "";
                    }
                    for (int i = 1; i < keys.Length; i++)
                    {
                        json = json?[keys[i]];
                    }

                    return json?.ToString() ?? "";
                }
                catch (Exception)
                {
                    // Indexing into a plain JSON value with a string key throws, so deeper paths
                    // through a scalar land here.
                    return string.Empty;
                }
            }
        }
    }
}
