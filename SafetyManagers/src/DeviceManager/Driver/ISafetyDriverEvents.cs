using System;

namespace SafetyManagers.DeviceManager.Driver
{
    /// <summary>
    /// The events of a connected driver.
    /// </summary>
    public interface ISafetyDriverEvents
    {
        event EventHandler<DeviceStateEventArgs> DeviceStateUpdated;
        event EventHandler<DriverStateEventArgs> DriverStateUpdated;
    }

    /// <summary>
    /// The state of the driver's link. BUSY and READY are the receiving names of SENDING and ON.
    /// </summary>
    public enum DRIVER_STATE
    {
        CONNECTED,
        DISCONNECTED,
        PENDING,
        SENDING,
        ON,
        BUSY = SENDING,
        READY = ON
    }

    /// <summary>
    /// Progress values of a driver state change.
    /// </summary>
    public static class INFO_MODEL_COMMAND_RESULT
    {
        public const int PASS = 100;
    }

    /// <summary>
    /// A change of the driver's state, with the progress (0..100) of the step that caused it.
    /// </summary>
    public class DriverStateEventArgs : EventArgs
    {
        public DriverStateEventArgs(int progress, DRIVER_STATE state)
        {
            Progress = progress;
            State = state;
        }

        public int Progress { get; private set; }

        public DRIVER_STATE State { get; private set; }
    }

    /// <summary>
    /// The states of the connected devices were updated (read them from the connected system).
    /// </summary>
    public class DeviceStateEventArgs : EventArgs
    {
    }
}
