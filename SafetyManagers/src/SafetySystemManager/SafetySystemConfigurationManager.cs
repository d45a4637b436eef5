using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SafetyManagers.DeviceManager;
using SafetySystemModel;

namespace SafetyManagers.SafetySystemManager
{
    /// <summary>
    /// <see cref="SafetySystemConfigurationManager"/> class.
    /// Holds the current job's configuration and keeps it in *.cfg files: the series ID (4 bytes), then the plug-in's stream of the configuration.
    /// </summary>
    public class SafetySystemConfigurationManager
    {
        private static readonly SafetySystemConfigurationManager instance = new SafetySystemConfigurationManager();
        private SafetySystemConfiguration currentSafetySystemConfiguration;
        private byte[] lastStoredConfiguration;
        private SafetySystemConfiguration lastLoadedConfiguration;

        public static SafetySystemConfigurationManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The current job's configuration. The first one set after a reset, and the one last
        /// loaded from a file, count as created or loaded, unchanged.
        /// </summary>
        public SafetySystemConfiguration CurrentSafetySystemConfiguration
        {
            get { return currentSafetySystemConfiguration; }
            set
            {
                currentSafetySystemConfiguration = value;
                if ((lastStoredConfiguration == null || value == lastLoadedConfiguration) && value != null)
                {
                    lastStoredConfiguration = CSafetyDeviceManager.Instance.toArray(value);
                }
            }
        }

        public bool IsCurrrentSafetySystemConfigurationAvailable
        {
            get { return currentSafetySystemConfiguration != null; }
        }

        /// <summary>
        /// True when the current configuration differs from what was last created, loaded or saved.
        /// </summary>
        public bool IsSafetySystemConfigurationChanged
        {
            get
            {
                return currentSafetySystemConfiguration != null
                    && !CSafetyDeviceManager.Instance.toArray(currentSafetySystemConfiguration).SequenceEqual(lastStoredConfiguration);
            }
        }

        public void ResetCurrentSafetySystem()
        {
            currentSafetySystemConfiguration = null;
            lastStoredConfiguration = null;
        }

        /// <summary>
        /// Asks the user for a *.cfg file and saves the current configuration in it; false on Cancel or error.
        /// </summary>
        public bool SaveConfigurationToFile()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".cfg";
            dlg.Filter = "Configuration (*.cfg)|*.cfg";
            if (dlg.ShowDialog() != true)
            {
                return false;
            }
            try
            {
                byte[] configuration = CSafetyDeviceManager.Instance.toArray(currentSafetySystemConfiguration);
                File.WriteAllBytes(dlg.FileName, BitConverter.GetBytes(currentSafetySystemConfiguration.SeriesID.getID()).Concat(configuration).ToArray());
                lastStoredConfiguration = configuration;
                return true;
            }
            catch (Exception e)
            {
                LogManager.Instance.persistentAndVolatileLog("Unable to save the configuration to " + dlg.FileName + ": " + e);
                return false;
            }
        }

        /// <summary>
        /// Reads a configuration from a *.cfg file, through the plug-in of its series; null if the file cannot be read.
        /// </summary>
        public SafetySystemConfiguration LoadSafetySystemFromFile(string path)
        {
            try
            {
                byte[] stream = File.ReadAllBytes(path);
                SafetySystemConfiguration configuration = CSafetyDeviceManager.Instance.parse(BitConverter.ToUInt32(stream, 0), stream.Skip(4).ToArray());
                lastLoadedConfiguration = configuration;
                return configuration;
            }
            catch (Exception e)
            {
                LogManager.Instance.persistentAndVolatileLog("Unable to load the configuration from " + path + ": " + e);
                return null;
            }
        }
    }
}
