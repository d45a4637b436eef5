/*
 * Lists the commands a connected driver runs on its system, each returning a CommandResult in
 * which success and failure each share one value and INVALID_PASSWORD stands apart.
 * CSafetyCommunicationManager exposes them as DriverCommands, set only after a successful connect.
 * The configuration and the cloning template follow the same cycle of write, then confirm or
 * reject, with erase besides.
 */
using SafetySystemModel;

namespace SafetyManagers.DeviceManager.Driver
{
    /// <summary>
    /// The commands a connected driver runs on its safety system.
    /// </summary>
    public interface ISafetyDriverCommands
    {
        SafetySystem ConnectedSafetySystem { get; }

        /// <summary>
        /// The data read comes back through the out parameter, alongside the outcome.
        /// </summary>
        CommandResult readSafetySystemConfiguration(out ReadConfigurationResult result);
        CommandResult configurationPasswordWriteRequestSafetySystem(out WritePasswordResult result, string oldPassword, string newPassword);
        CommandResult writeSafetySystemConfiguration(SafetySystemConfigurationReport report);
        CommandResult confirmSafetySystemConfiguration();
        CommandResult rejectSafetySystemConfiguration();
        CommandResult eraseSafetySystemConfiguration();
        /// <summary>
        /// An index past the last device is the case TeachInInvalidDeviceIndexException describes.
        /// </summary>
        CommandResult executeSafetySystemTeachIn(out TeachInResult result, int deviceIndex);
        /// <summary>
        /// Returns only the outcome; the monitor panel reads the new states from the connected
        /// system after DeviceStateUpdated.
        /// </summary>
        CommandResult readSafetySystemState();
        CommandResult readSafetySystemProgrammingLog();

        CommandResult readSafetySystemLogRepository();
        CommandResult eraseSafetySystemLogRepository();
        CommandResult readSafetySystemLogRepositoryState();

        CommandResult readSafetySystemConnectionConfiguration();
        CommandResult writeSafetySystemConnectionConfiguration(SafetySystemConnectionConfiguration configuration);

        CommandResult readSafetySystemCloningConfigurationReportsRepository();
        CommandResult eraseSafetySystemCloningConfigurationReportsRepository();
        CommandResult readSafetySystemCloningConfigurationReportsRepositoryState();

        CommandResult readSafetySystemCloningConfigurationTemplateReportRepository();
        CommandResult writeSafetySystemCloningConfigurationTemplateReportRepository(SafetySystemConfigurationReportCloner report);
        CommandResult confirmSafetySystemCloningConfigurationTemplateReportRepository();
        CommandResult rejectSafetySystemCloningConfigurationTemplateReportRepository();
        CommandResult eraseSafetySystemCloningConfigurationTemplateReportRepository();
    }
}
