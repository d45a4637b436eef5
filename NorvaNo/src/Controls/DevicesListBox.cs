/*
 * A list box of devices that is filled either from an assigned collection or, when a device type
 * is set, from a shared manager's list of online devices or simulators, and that starts a drag of
 * the selected device. Assigning ItemsSource pushes the collection to the base list and resets the
 * type to None; setting a type other than None then replaces the list from the matching manager.
 * The drag data format depends on whether the selected item is an OnlineDeviceModel.
 */
namespace NorvaNo.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Common;
    using DomainObjects.Devices;
    using SafetyManagers.CommunicationManager;
    using SafetyManagers.DeviceManager;

    public class DevicesListBox:ListBox
    {
        public DevicesListBox()
        {
            PreviewMouseMove += onPreviewMouseMove;
        }

        public DeviceType DevicesType
        {
            get { return (DeviceType)GetValue(DevicesTypeProperty); }
            set { SetValue(DevicesTypeProperty, value); }
        }

        /// <summary>
        /// Hides the base SelectedItem with a cast, so null stays null but a selected item that is
        /// not a Device throws InvalidCastException.
        /// </summary>
        public Device SelectedItem
        {
            get { return (Device)base.SelectedItem; }
        }

        /// <summary>
        /// Registers a separate "ItemsSource" property that hides ItemsControl.ItemsSource; its
        /// change callback forwards each new value to the base property, which is what the list
        /// actually shows.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource",
                typeof(IEnumerable<Device>),
                typeof(DevicesListBox),
                new UIPropertyMetadata(null,onItemsSourcePropertyChanged)); 

        public IEnumerable<Device> ItemsSource
        {
            get { return (IEnumerable<Device>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty,value); }
        }

        private static void onItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DevicesListBox deviceListBox = (DevicesListBox) d;
            IEnumerable<Device> devices = (IEnumerable <Device>)e.NewValue;
            deviceListBox.setBaseItemsSource(devices);
            // Resetting to None means a later switch to OnlineDevice or Simulator always counts as
            // a change, so its callback reloads from the manager even if that type was set before.
            deviceListBox.DevicesType = DeviceType.None;
        }


        private void setBaseItemsSource(IEnumerable<Device> devices)
        {
            base.ItemsSource = devices;
        }

        public static readonly DependencyProperty DevicesTypeProperty =
            DependencyProperty.Register("DevicesType",
                typeof(DeviceType),
                typeof(DevicesListBox),
                new UIPropertyMetadata(DeviceType.None, onDevicesTypePropertyChanged)); 





        private static void onDevicesTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DevicesListBox deviceListBox = (DevicesListBox)d;
            DeviceType deviceType = (DeviceType)e.NewValue;
            //if the device type is changed to none, do nothing
            if (deviceType == DeviceType.None) { return;  }
            // Only OnlineDevice and Simulator swap the source; any other non-None value leaves the
            // current items in place.
            if (deviceType == DeviceType.OnlineDevice) 
            { deviceListBox.setBaseItemsSource(CSafetyCommunicationManager.Instance.OnlineDeviceModels); }
            if (deviceType == DeviceType.Simulator) 
            {deviceListBox.setBaseItemsSource(CSafetyDeviceManager.Instance.SimulatorListModels);}

        }

        private void onPreviewMouseMove(object sender, MouseEventArgs e)
        {
            //don't do anything if we don't have an online device selected
            if (SelectedItem == null) { return; }
            //if left button is pressed
            if (e.LeftButton != MouseButtonState.Pressed) { return; }
            //find out is the parent item
            var listBoxItem = ((DependencyObject)e.OriginalSource).GetParent<ListBoxItem>();
            if (listBoxItem == null) { return; }

            //select the right Drag and droa data based on the item type
            DataObject data;
            // Every selected item that is not an OnlineDeviceModel, simulator or not, gets the
            // simulator format.
            if (SelectedItem is OnlineDeviceModel)
            {
                data = new DataObject(ApplicationConstants.OnlineDeviceListDragAndDropFormat, SelectedItem);
            }
            else
            {
                data = new DataObject(ApplicationConstants.SimulatorListDragAndDropFormat, SelectedItem);
            }

            // DoDragDrop blocks until the drop finishes or is cancelled.
            DragDrop.DoDragDrop(listBoxItem, data, DragDropEffects.All);
        }








    }
}
