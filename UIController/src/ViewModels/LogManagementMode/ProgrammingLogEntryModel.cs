using System;
using SafetySystemModel;

namespace UIController.ViewModels.LogManagementMode
{
    /// <summary>
    /// One programming of a device: which device, when, by whom and the configuration ID written.
    /// </summary>
    public class ProgrammingLogEntryModel
    {
        public ProgrammingLogEntryModel(SafetyDevice device, SafetySystemProgrammingLog log)
        {
            SerialNumber = device.SerialNumber.getSerialNumber();
            Date = log.getConfigurationGUIInformation().getProgrammingDateTime();
            User = log.getConfigurationGUIInformation().getProgrammingUser();
            ConfigurationID = log.getConfigurationID().getID();
        }

        public string SerialNumber { get; private set; }

        public DateTime Date { get; private set; }

        public User User { get; private set; }

        public uint ConfigurationID { get; private set; }
    }
}
