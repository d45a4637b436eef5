namespace DomainObjects.Devices
{
    /// <summary>
    /// Anything the device lists show: a model to simulate or a system found on the network.
    /// </summary>
    public abstract class Device
    {
        public string Name { get; protected set; }
    }

    /// <summary>
    /// A device found on the network; only an online one can be connected.
    /// </summary>
    public abstract class OnlineDeviceModel : Device
    {
        public bool IsOnline { get; set; }
    }

    public enum DeviceType
    {
        None,
        OnlineDevice,
        Simulator
    }
}
