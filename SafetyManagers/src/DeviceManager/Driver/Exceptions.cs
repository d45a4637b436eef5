using System;

namespace SafetyManagers.DeviceManager.Driver
{
    /// <summary>
    /// A command or a disconnection asked of a driver that is not connected.
    /// </summary>
    public class NotConnectedException : Exception
    {
        public NotConnectedException() { }
    }

    /// <summary>
    /// A connection asked of a driver that is already connected.
    /// </summary>
    public class AlreadyConnectedException : Exception
    {
        public AlreadyConnectedException() { }
    }

    /// <summary>
    /// A disconnection asked of a driver that is not connected.
    /// </summary>
    public class AlreadyDisconnectedException : Exception
    {
        public AlreadyDisconnectedException() { }
    }

    /// <summary>
    /// A command that the connected user's role does not allow.
    /// </summary>
    public class UserNotAllowedException : Exception
    {
        public UserNotAllowedException() { }
    }

    /// <summary>
    /// A teach-in asked of a device index past the last device.
    /// </summary>
    public class TeachInInvalidDeviceIndexException : Exception
    {
        public TeachInInvalidDeviceIndexException() { }
    }

    /// <summary>
    /// A discovery record that does not describe a safety system of the driver's family.
    /// </summary>
    public class InvalidDiscoveredDeviceStreamException : Exception
    {
        public InvalidDiscoveredDeviceStreamException() { }
    }

    /// <summary>
    /// The system found at connection differs from the one the user chose.
    /// </summary>
    public class DiscoveredSafetySystemConnectedSafetySystemMismatchException : Exception
    {
        public DiscoveredSafetySystemConnectedSafetySystemMismatchException() { }
    }

    /// <summary>
    /// The device refused the connection.
    /// </summary>
    public class ConnectionResultConnectionNotAvailableException : Exception
    {
        public ConnectionResultConnectionNotAvailableException() { }
    }
}
