using System;
using System.Collections.Generic;
using SafetySystemModel;

namespace SafetyManagers.DeviceManager.ViewModels
{
    /// <summary>
    /// The cascade drawing of the device and job selection: a connected system or a list of configurations.
    /// </summary>
    public interface ISelectionViewModel
    {
        SafetySystem CurrentSafetySystem { set; }
        List<SafetyDeviceConfiguration> CurrentModels { set; }
        object MiddlePanelContainerContent { get; }
        event EventHandler<DeviceDeletingEventArgs> DeviceDeleted;
    }

    /// <summary>
    /// A device removed from the drawing, by its index in the model list.
    /// </summary>
    public class DeviceDeletingEventArgs : EventArgs
    {
        public int DeletedIndex { get; set; }
    }
}
