using System.Configuration;

namespace SafetyManagers
{
    /// <summary>
    /// <see cref="SettingsManager"/> class.
    /// Reads the program's settings (appSettings of its .config file).
    /// </summary>
    public class SettingsManager
    {
        public static SettingsManager Current { get; } = new SettingsManager();

        /// <summary>
        /// The value of the setting, or null when the .config file lacks it.
        /// </summary>
        public object GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
