using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace UIController.ViewModels.Startup
{
    /// <summary>
    /// The start view: its help panel. The start tiles run the main window's menu commands.
    /// </summary>
    public class StartupViewModel : ViewModelBase
    {
        private bool _isHelpTabItemHidden;

        public StartupViewModel()
        {
            ShowHelpTabItemCommand = new RelayCommand(() => IsHelpTabItemHidden = false);
        }

        public bool IsHelpTabItemHidden
        {
            get { return _isHelpTabItemHidden; }
            set
            {
                _isHelpTabItemHidden = value;
                RaisePropertyChanged("IsHelpTabItemHidden");
            }
        }

        public ICommand ShowHelpTabItemCommand { get; private set; }
    }
}
