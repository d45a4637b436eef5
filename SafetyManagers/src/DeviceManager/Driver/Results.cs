namespace SafetyManagers.DeviceManager.Driver
{
    /// <summary>
    /// The result of a configuration read: consistent only if every check on the read configuration passed.
    /// </summary>
    public class ReadConfigurationResult
    {
        public bool IsConsistent { get; set; }
    }

    /// <summary>
    /// The result of a configuration password write request.
    /// </summary>
    public class WritePasswordResult
    {
    }
}
