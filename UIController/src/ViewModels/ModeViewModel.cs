/*
 * Base of the monitor, reports and log mode view models: it holds which tab each side panel shows
 * and whether each side is hidden. Each Show command first unhides its side and then selects its
 * tab. A derived mode may swap a command, as the log mode does for help.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace UIController.ViewModels
{
    /// <summary>
    /// The tabs of a mode's view: the left (job, network) and right (control, help) panels, which
    /// the view hides when they are dragged narrow and the Show commands bring back with their
    /// own tab selected, and the tab selected on each side (job and control at first).
    /// </summary>
    public abstract class ModeViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts true, as the control flag does, so a new mode opens on the job and control tabs.
        /// </summary>
        private bool _isJobTabItemSelected = true;

        private bool _isNetworkTabItemSelected;

        private bool _isControlTabItemSelected = true;

        private bool _isHelpTabItemSelected;

        protected ModeViewModel()
        {
            // The side is unhidden before the tab is selected, so the selected tab is on a visible
            // panel. Each setter touches only its own field, so selecting one tab leaves its
            // neighbour's flag as it was.
            ShowJobTabItemCommand = new RelayCommand(() => { IsJobTabItemHidden = false; IsJobTabItemSelected = true; });
            ShowNetworkTabItemCommand = new RelayCommand(() => { IsJobTabItemHidden = false; IsNetworkTabItemSelected = true; });
            ShowControlTabItemCommand = new RelayCommand(() => { IsControlTabItemHidden = false; IsControlTabItemSelected = true; });
            ShowHelpTabItemCommand = new RelayCommand(() => { IsControlTabItemHidden = false; IsHelpTabItemSelected = true; });
        }

        public bool IsJobTabItemHidden { get; set; }

        public bool IsControlTabItemHidden { get; set; }

        public bool IsJobTabItemSelected
        {
            get { return _isJobTabItemSelected; }
            set
            {
                _isJobTabItemSelected = value;
                RaisePropertyChanged("IsJobTabItemSelected");
            }
        }

        public bool IsNetworkTabItemSelected
        {
            get { return _isNetworkTabItemSelected; }
            set
            {
                _isNetworkTabItemSelected = value;
                RaisePropertyChanged("IsNetworkTabItemSelected");
            }
        }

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

        /// <summary>
        /// The protected setters let a derived constructor, which runs after this one, replace any
        /// Show command.
        /// </summary>
        public ICommand ShowHelpTabItemCommand { get; protected set; }
    }
}
