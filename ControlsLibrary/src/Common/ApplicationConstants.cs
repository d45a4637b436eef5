namespace Common
{
    /// <summary>
    /// <see cref="ApplicationConstants"/> class.
    /// The drag-and-drop formats of the device lists. A simulator is dragged under the name of the
    /// ModelID type (as DeviceTreeView does), so both simulator sources reach the same targets.
    /// </summary>
    public static class ApplicationConstants
    {
        public const string OnlineDeviceListDragAndDropFormat = "OnlineDeviceModel";

        public const string SimulatorListDragAndDropFormat = "ModelID";
    }
}
