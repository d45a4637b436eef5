using System.Reflection;

namespace SafetyManagers
{
    /// <summary>
    /// <see cref="VersionManager"/> class.
    /// </summary>
    public class VersionManager
    {
        public static VersionManager Instance { get; } = new VersionManager();

        /// <summary>
        /// The version of the program (the entry assembly), e.g. "1.0.0.0".
        /// </summary>
        public string CurrentGUISoftwareVersion
        {
            get { return Assembly.GetEntryAssembly().GetName().Version.ToString(); }
        }
    }
}
