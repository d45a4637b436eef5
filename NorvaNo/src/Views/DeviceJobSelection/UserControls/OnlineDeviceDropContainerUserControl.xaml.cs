namespace NorvaNo.Views.DeviceJobSelection.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using Common;
    using DomainObjects;
    using DomainObjects.Devices;
    using SafetySystemModel;
    using UIController.ViewModels.DeviceJobSelection;
    using UIController.ViewModels.DeviceJobSelection.UserControls;

    public partial class OnlineDeviceDropContainerUserControl : UserControl
    {
        /// <summary>
        /// Each control instance owns its own view model, while DeviceJobSelectionViewModel is
        /// static and shared by all instances.
        /// </summary>
        protected OnlineDeviceDropContainerViewModel ViewModel;
        public OnlineDeviceDropContainerUserControl()
        {
            this.InitializeComponent();

            ViewModel = new OnlineDeviceDropContainerViewModel();

            // The setup waits for Loaded because Name, the inherited DataContext and the logical
            // parent exist only once the control is in the tree.
            Loaded += DropGridUserControl_Loaded;
        }

        /// <summary>        
        /// Set the view model for the user control and link it to the corresponding name.        
        /// </summary>        
        /// <param name="sender">The drop placeholder form.</param>        
        /// <param name="e">Additional information.</param>        
        private void DropGridUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Name == "DropPlaceholder")
            {
                this.DataContext = ViewModel;
                this.ViewModel.IsDropPlaceholder = true;

                // Link the create/edit view model.
                DependencyObject parentDependencyObject = this;
                // The loop walks up the logical tree and stops at the selection view, at any
                // Window, or at the root where GetParent returns null.
                while (true)
                {
                    parentDependencyObject = System.Windows.LogicalTreeHelper.GetParent(parentDependencyObject);
                    if (parentDependencyObject is DeviceJobSelectionView || parentDependencyObject is Window || parentDependencyObject == null)
                    {
                        break;
                    }
                }

                // When the control is hosted outside a DeviceJobSelectionView, the static
                // DeviceJobSelectionViewModel is left as it was and a later drop depends on it
                // being set elsewhere.
                if (parentDependencyObject is DeviceJobSelectionView)
                {
                    DeviceJobSelectionView deviceJobSelectionView =
                        (DeviceJobSelectionView)parentDependencyObject;

                    OnlineDeviceDropContainerViewModel.DeviceJobSelectionViewModel =
                        (DeviceJobSelectionViewModel)deviceJobSelectionView.DataContext;
                }
            }
            else
            {
                this.ViewModel.IsDropPlaceholder = false;
                this.ViewModel.IsPopulatedWithData = true;

                // The check keeps a control that is loaded again from storing its own view model
                // as its data object.
                if (this.DataContext != this.ViewModel)
                {
                    this.ViewModel.DataContextObject = this.DataContext;
                }
                this.DataContext = this.ViewModel;
            }
        }

        /// <summary>        
        /// Change the dragging appearance, if an online device is dropped.        
        /// </summary>        
        private void DropGrid_DragEnter(object sender, DragEventArgs e)
        {
            object sourceObject = e.Data.GetData(ApplicationConstants.OnlineDeviceListDragAndDropFormat);

            // Only a device that is online accepts a move, and any other data turns the effect off
            // for this drag.
            if (e.Data.GetDataPresent(ApplicationConstants.OnlineDeviceListDragAndDropFormat) && sourceObject is OnlineDeviceModel && ((OnlineDeviceModel)sourceObject).IsOnline == true)
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                // AllowDrop stays false until the drag leaves, and DragLeave switches it back on
                // for the next drag.
                this.AllowDrop = false;
                e.Handled = true;
            }
        }

        /// <summary>        
        /// Reset drag appearance, if drag action is left.        
        /// </summary>        
        private void DropGrid_DragLeave(object sender, DragEventArgs e)
        {
            //if the Allow drop form the last drag and drop process is false (should be normally cause it must be true)
            //it will be set to true egain, so that the drag and drop process can be started
            if (!this.AllowDrop)
            {
                this.AllowDrop = true;
            }
        }

        /// <summary>        
        /// Call actions and window chooser if an online or simulated device is dropped.        
        /// </summary>        
        private void DropGrid_Drop(object sender, DragEventArgs e)
        {

            this.ViewModel.IsPopulatedWithData = true;


            object sourceObject = null;
            if (e.Data.GetDataPresent(ApplicationConstants.OnlineDeviceListDragAndDropFormat))
            {
                sourceObject = e.Data.GetData(ApplicationConstants.OnlineDeviceListDragAndDropFormat);
            }

            // When both formats are present, the simulator data replaces the online device data.
            if (e.Data.GetDataPresent(ApplicationConstants.SimulatorListDragAndDropFormat))
            {
                sourceObject = e.Data.GetData(ApplicationConstants.SimulatorListDragAndDropFormat);
            }


            // Only a SafetySystem passes on, yet IsPopulatedWithData is already true even when the
            // method returns here.
            if (!(sourceObject is SafetySystem))
            {
                return;
            }

            // This throws a NullReferenceException if no placeholder has linked the shared
            // DeviceJobSelectionViewModel.
            OnlineDeviceDropContainerViewModel.DeviceJobSelectionViewModel.setSafetySystemFromNetwork(sourceObject as SafetySystem);

            this.ViewModel.DataContextObject = sourceObject;
        }     
    }
}
