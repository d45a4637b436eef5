/*
 * Keeps one plug-in per series, keyed by the number that SeriesID.getID() returns, in a single
 * eagerly built instance. addDevice registers a plug-in and appends its models to the list offered
 * for simulation. Every other method looks the plug-in up by series and hands the call to it
 * unchanged. getSafetySystemConfiguration is the exception: it first asks the plug-in whether the
 * model list forms a system. Nothing is registered by default, so plug-ins must be added before
 * any lookup.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers.DeviceManager.ViewModels;
using SafetySystemModel;

namespace SafetyManagers.DeviceManager
{
    /// <summary>
    /// <see cref="CSafetyDeviceManager"/> class.
    /// The registry of the device plug-ins, keyed by series ID; every call is forwarded to the plug-in of the series.
    /// </summary>
    public class CSafetyDeviceManager
    {
        /// <summary>
        /// Created when the class is first used, so every caller shares the same registry and the
        /// same simulator list.
        /// </summary>
        private static readonly CSafetyDeviceManager instance = new CSafetyDeviceManager();
        private readonly Dictionary<uint, IDevice> devices = new Dictionary<uint, IDevice>();
        private readonly ObservableCollection<ModelID> simulatorListModels = new ObservableCollection<ModelID>();

        public static CSafetyDeviceManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The models of every plug-in, offered for simulation.
        /// </summary>
        public ObservableCollection<ModelID> SimulatorListModels
        {
            get { return simulatorListModels; }
        }

        /// <summary>
        /// Registers the plug-in under the ID of the series the plug-in reports for itself.
        /// </summary>
        public void addDevice(IDevice device)
        {
            // The indexer assignment replaces a plug-in already stored under the same ID instead
            // of throwing.
            devices[device.getSeriesID().getID()] = device;
            foreach (ModelID model in device.getAvailableModels())
            {
                // Adds the plug-in's models one at a time, in the order getAvailableModels yields
                // them. The collection raises a change notification for each one, so a bound list
                // grows while this loop runs.
                simulatorListModels.Add(model);
            }
        }

        /// <summary>
        /// A new driver of every plug-in.
        /// </summary>
        internal List<ISafetyDriver> getDrivers()
        {
            // Calls getDriver on every registered plug-in each time this method runs.
            // NetworkExplorer.add tries these drivers in turn on each discovery record.
            return devices.Values.Select(d => d.getDriver()).ToList();
        }

        public ISafetyDriver getDriver(SeriesID series)
        {
            // An unregistered series makes the dictionary indexer throw KeyNotFoundException. The
            // same holds for every lookup below.
            return devices[series.getID()].getDriver();
        }

        public bool existsSafetySystem(SeriesID series, List<ModelID> models)
        {
            return devices[series.getID()].existSafetySystem(models);
        }

        /// <summary>
        /// A new configuration for the models, in cascade order.
        /// </summary>
        /// <exception cref="CannotEditCascadeTopologyException">The plug-in refuses the models.</exception>
        public SafetySystemConfiguration getSafetySystemConfiguration(SeriesID series, List<ModelID> models)
        {
            IDevice device = devices[series.getID()];
            // Checks the models before building anything, so a list the plug-in refuses surfaces
            // as this exception rather than as a call to getSafetySystemConfiguration on the
            // plug-in.
            if (!device.existSafetySystem(models))
            {
                throw new CannotEditCascadeTopologyException();
            }
            return device.getSafetySystemConfiguration(models);
        }

        public ISelectionViewModel getSelectionViewModel(SeriesID series, bool canEditSafetysystemTopology)
        {
            return devices[series.getID()].getSelectionViewModel(canEditSafetysystemTopology);
        }

        public CustomConfigurationViewModel getConfigurationViewModel(SeriesID series, SafetySystem selectedSafetySystem, SafetySystemConfiguration constantConfiguration, SafetySystemConfiguration editableConfiguration, User user)
        {
            return devices[series.getID()].getConfigurationViewModel(selectedSafetySystem, constantConfiguration, editableConfiguration, user);
        }

        public CustomConfigurationViewModel getConfigurationViewModel(SeriesID series, SafetySystemConfiguration constantConfiguration, SafetySystemConfiguration editableConfiguration, User user)
        {
            return devices[series.getID()].getConfigurationViewModel(constantConfiguration, editableConfiguration, user);
        }

        public CustomProgrammingViewModel getProgrammingViewModel(SeriesID series, SafetySystem selectedSafetySystem, User user)
        {
            return devices[series.getID()].getProgrammingViewModel(selectedSafetySystem, user);
        }

        public CustomMonitoringViewModel getMonitoringViewModel(SeriesID series, SafetySystem selectedSafetySystem, User user)
        {
            return devices[series.getID()].getMonitoringViewModel(selectedSafetySystem, user);
        }

        public CustomReportsManagementViewModel getReportsManagementViewModel(SeriesID series, SafetySystem selectedSafetySystem, User user)
        {
            return devices[series.getID()].getReportsManagementViewModel(selectedSafetySystem, user);
        }

        public CustomLogManagementViewModel getLogManagementViewModel(SeriesID series, SafetySystem selectedSafetySystem, User user)
        {
            return devices[series.getID()].getLogManagementViewModel(selectedSafetySystem, user);
        }

        /// <summary>
        /// Reads a configuration of the series with the given ID from the plug-in's stream.
        /// </summary>
        public SafetySystemConfiguration parse(uint seriesID, byte[] stream)
        {
            // Takes the raw ID rather than a SeriesID, because a stream on its own carries no
            // configuration to read the series from.
            return devices[seriesID].parse(stream);
        }

        public byte[] toArray(SafetySystemConfiguration configuration)
        {
            // Takes the series from the configuration itself, so it must be set to a registered
            // series.
            return devices[configuration.SeriesID.getID()].toArray(configuration);
        }
    }
}
