using GalaSoft.MvvmLight;

namespace UIController.ViewModels.DeviceJobSelection.UserControls
{
    /// <summary>
    /// The drop place of the selection view: empty (a placeholder) or showing the dropped device.
    /// </summary>
    public class OnlineDeviceDropContainerViewModel : ViewModelBase
    {
        private bool _isDropPlaceholder;

        private bool _isPopulatedWithData;

        private object _dataContextObject;

        /// <summary>
        /// The selection view model that connects the dropped devices, shared by every drop place.
        /// </summary>
        public static DeviceJobSelectionViewModel DeviceJobSelectionViewModel { get; set; }

        public bool IsDropPlaceholder
        {
            get { return _isDropPlaceholder; }
            set
            {
                _isDropPlaceholder = value;
                RaisePropertyChanged("IsDropPlaceholder");
            }
        }

        public bool IsPopulatedWithData
        {
            get { return _isPopulatedWithData; }
            set
            {
                _isPopulatedWithData = value;
                RaisePropertyChanged("IsPopulatedWithData");
            }
        }

        public object DataContextObject
        {
            get { return _dataContextObject; }
            set
            {
                _dataContextObject = value;
                RaisePropertyChanged("DataContextObject");
            }
        }
    }
}
