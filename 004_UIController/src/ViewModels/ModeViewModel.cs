using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace UIController.ViewModels
{
    /// <summary>
    /// The tabs of a mode's view: the left (job, network) and right (control, help) panels, which
    /// the view hides when they are dragged narrow and the Show commands bring back, and the tab
    /// selected on the right (the control tab at first).
    /// </summary>
    public abstract class ModeViewModel : ViewModelBase
    {
        private bool _isControlTabItemSelected = true;

        private bool _isHelpTabItemSelected;

        protected ModeViewModel()
        {
            ShowJobTabItemCommand = new RelayCommand(() => IsJobTabItemHidden = false);
            ShowNetworkTabItemCommand = new RelayCommand(() => IsJobTabItemHidden = false);
            ShowControlTabItemCommand = new RelayCommand(() => IsControlTabItemHidden = false);
            ShowHelpTabItemCommand = new RelayCommand(() => IsControlTabItemHidden = false);
        }

        public bool IsJobTabItemHidden { get; set; }

        public bool IsControlTabItemHidden { get; set; }

        public bool IsControlTabItemSelected
        {
            get { return _isControlTabItemSelected; }
            set
            {
                _isControlTabItemSelected = value;
                RaisePropertyChanged("IsControlTabItemSelected");
            }
        }

        public bool IsHelpTabItemSelected
        {
            get { return _isHelpTabItemSelected; }
            set
            {
                _isHelpTabItemSelected = value;
                RaisePropertyChanged("IsHelpTabItemSelected");
            }
        }

        public ICommand ShowJobTabItemCommand { get; protected set; }

        public ICommand ShowNetworkTabItemCommand { get; protected set; }

        public ICommand ShowControlTabItemCommand { get; protected set; }

        public ICommand ShowHelpTabItemCommand { get; protected set; }
    }
}
