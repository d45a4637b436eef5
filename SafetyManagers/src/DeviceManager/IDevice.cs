/*
 * Declares what a device family's plug-in supplies to the program: view models for selection,
 * configuration, programming, monitoring, reports and logs, built for a given system and user; its
 * series ID and driver; mappings between model lists, device configurations, systems and
 * configurations; and the conversion of a configuration to and from bytes. The exception below
 * reports a model list that cannot form or edit a cascade of the family.
 */
using System;
using System.Collections.Generic;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers.DeviceManager.ViewModels;
using SafetySystemModel;

namespace SafetyManagers.DeviceManager
{
    /// <summary>
    /// A device family's plug-in: its models, systems, driver, file format and screens.
    /// </summary>
    public interface IDevice
    {
        ISelectionViewModel getSelectionViewModel(bool canEditSafetysystemTopology);
        CustomConfigurationViewModel getConfigurationViewModel(SafetySystem _selectedSafetySystem, SafetySystemConfiguration constantConfiguration, SafetySystemConfiguration editableConfiguration, User user);
        /// <summary>
        /// Builds the configuration screen without a selected system, from the two configurations
        /// and the user alone.
        /// </summary>
        CustomConfigurationViewModel getConfigurationViewModel(SafetySystemConfiguration constantConfiguration, SafetySystemConfiguration editableConfiguration, User user);
        CustomProgrammingViewModel getProgrammingViewModel(SafetySystem _selectedSafetySystem, User user);
        CustomMonitoringViewModel getMonitoringViewModel(SafetySystem _selectedSafetySystem, User user);
        CustomReportsManagementViewModel getReportsManagementViewModel(SafetySystem _selectedSafetySystem, User user);
        CustomLogManagementViewModel getLogManagementViewModel(SafetySystem _selectedSafetySystem, User user);
        SeriesID getSeriesID();
        ISafetyDriver getDriver();
        List<ModelID> getDevices(SafetySystem system);
        bool existSafetySystem(List<ModelID> devices);
        SafetySystem getSafetySystem(List<ModelID> deviceModels);
        SafetySystemConfiguration getSafetySystemConfiguration(List<ModelID> list);
        SafetySystem getSafetySystem(List<SafetyDeviceConfiguration> configurations);
        List<ModelID> getAvailableModels();
        SafetySystemConfiguration parse(Byte[] stream);
        byte[] toArray(SafetySystemConfiguration configuration);
    }

    /// <summary>
    /// Thrown when the models given cannot form a cascade of the family, or the cascade may not be edited.
    /// </summary>
    public class CannotEditCascadeTopologyException : Exception
    {
        /// <summary>
        /// Leaves the message at the base Exception default and sets no inner exception.
        /// </summary>
        public CannotEditCascadeTopologyException()
        {
        }

        /// <summary>
        /// Keeps the failure that caused the refusal as the inner exception, under a fixed message.
        /// </summary>
        public CannotEditCascadeTopologyException(Exception innerException)
            : base("The cascade topology cannot be edited.", innerException)
        {
        }
    }
}
