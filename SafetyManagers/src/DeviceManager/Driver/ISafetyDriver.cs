using System;
using SafetyProtocol;
using SafetySystemModel;

namespace SafetyManagers.DeviceManager.Driver
{
    /// <summary>
    /// A family's driver: parses discovered systems, connects to one of them and hands out its commands and events.
    /// </summary>
    public interface ISafetyDriver
    {
        CommandResult connect(SafetySystem safetySystem, User user);
        CommandResult disconnect();
        Exception getLastException();
        SafetyProtocolInvalidPassword getSafetyProtocolInvalidPassword();
        void SetConfigurationProtectionEnabledDongleFWVersion(SoftwareVersion version);
        void SetConfigurationProtectionEnabledLCFWVersion(SoftwareVersion version);
        SafetySystem parseSafetySystem(byte[] discoveredDeviceStream);
        SeriesID getSeriesID();
        ISafetyDriverCommands getCommands();
        ISafetyDriverEvents getEvents();
    }
}
