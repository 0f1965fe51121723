using System.Collections.Generic;
using System.Configuration;

namespace ServiceConfig
{
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// The value of the app setting "&lt;env&gt;.&lt;key&gt;", found case-insensitively through keys (lower-case
        /// key to the setting's own key); an empty string when there is no such setting.
        /// </summary>
        public static string GetAppSetting(this KeyValueConfigurationCollection settings, string key, string env, Dictionary<string, string> keys)
        {
            return keys.TryGetValue((env + "." + key).ToLower(), out string appKey) ? settings[appKey].Value : string.Empty;
        }
    }
}
