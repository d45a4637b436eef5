/*
 * Hosts the application's main window and switches its content among startup, device/job
 * selection, job configuration, monitor, reports and log views. Each switch is guarded by the
 * connection state held by the CSafetyCommunicationManager singleton and, for device-backed views,
 * by driver reads that must succeed first. Failures are logged through LogManager and shown in
 * localized message boxes, and the current view stays in place. Each view switch also records a
 * minimum window size in two static fields. A Win32 hook, installed once the native handle exists,
 * reads those fields when the system asks for size limits and fits a maximized window to the
 * monitor's work area.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using UIController.Base;
using UIController.ViewModels;
using UIController.ViewModels.MainWindow;
using UIController.ViewModels.JobConfigurationMode;
using System.Runtime.InteropServices;
using NorvaNo.Views;
using NorvaNo.Views.Startup;
using NorvaNo.Views.DeviceJobSelection;
using NorvaNo.Views.JobConfigurationMode;
using System.Windows.Interop;
using SafetyManagers.CommunicationManager;
using Localization;
using Utilities;
using UIController.ViewModels.DeviceJobSelection;
using SafetySystemModel;


namespace NorvaNo
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window, IMainWindow
    {
        #region Members

        #region Private Members

        /// <summary>
        /// The window's DataContext, passed to the views and mode view models.
        /// </summary>
        private readonly MainWindowViewModel _mainWindowViewModel;
        /// <summary>
        /// Set by every Show...View method before swapping content and read by WmGetMinMaxInfo;
        /// static because the window hook is static and has no instance to read from.
        /// Minimum track size in pixels while on a view; start and selection views use 640 x 480,
        /// configuration, monitor, report and log views use 700 x 630.
        /// </summary>
        private static double minWidth;
        /// <summary>
        /// Cast to int when written into ptMinTrackSize.y, so a fractional value would be
        /// truncated.
        /// </summary>
        private static double minHeigth;

        #endregion

        #region Interfaces

        /// <summary>
        /// Mirrors the native two-int point; C# structs lay out sequentially by default, so x then
        /// y match the native order when MINMAXINFO is marshalled.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Declared as a class so that passing it to GetMonitorInfo marshals a reference the native
        /// call can fill in; the field order must stay as declared.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal class MONITORINFO
        {
            /// <summary>
            /// Must hold the structure size before GetMonitorInfo is called: 4 + 16 + 16 + 4 = 40
            /// bytes for the int, two RECTs and the flags.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags = 0;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// All-zero rectangle. ToString compares against it, so only (0,0,0,0) prints as empty,
            /// while IsEmpty is also true for, for example, (5,5,5,10), which still prints its
            /// coordinates.
            /// </summary>
            public static readonly RECT Empty = new RECT();

            public int Width
            {
                get { return Math.Abs(right - left); }  // Abs needed for BIDI OS
            }
            public int Height
            {
                // No Abs here, so a rectangle whose bottom is above its top yields a negative
                // height.
                get { return bottom - top; }
            }

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }


            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            public bool IsEmpty
            {
                get
                {
                    // True for zero or negative extent on either axis: (0,0,10,0) has no height
                    // and counts as empty.
                    return left >= right || top >= bottom;
                }
            }

            public override string ToString()
            {
                if (this == Empty)
                {
                    return "RECT {Empty}";
                }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            public override bool Equals(object obj)
            {
                if (!(obj is RECT))
                {
                    return false;
                }
                return (this == (RECT)obj);
            }


            /// <summary> Return the HashCode for this struct (not garanteed to be unique)</summary>
            public override int GetHashCode()
            {
                // Sums the four fields, so (1,2,3,4) and (4,3,2,1) both hash to 10; equality still
                // tells them apart.
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }


            /// <summary> Determine if 2 RECT are equal (deep compare)</summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                // Field-by-field comparison; Equals and != both route through this operator.
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            /// <summary> Determine if 2 RECT are different(deep compare)</summary>
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }

        }

        /// <summary>
        /// Fills the MONITORINFO for a monitor handle; WmGetMinMaxInfo reads rcMonitor and rcWork
        /// from it.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        /// <summary>
        /// Returns the monitor holding the window; flags choose the fallback when the window is on
        /// none, and WmGetMinMaxInfo asks for the nearest one.
        /// </summary>
        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// Layout of the block the system passes through lParam; the five POINT fields must keep
        /// this order for PtrToStructure and StructureToPtr to map them onto native memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };


        #endregion

        #endregion

        #region Constructors

        public Shell()
        {
            InitializeComponent();

            // Registered first so that code reaching the window through WindowManager finds it,
            // including the TaskText assignment at the end of this constructor.
            WindowManager.Instance.MainWindow = this;
            // Start and selection size; the hook reads these values, so they must be set before
            // the window first asks for its limits.
            minWidth = 640;
            minHeigth = 480;

            // The native window handle does not exist yet inside the constructor, so the hook is
            // attached from SourceInitialized instead.
            SourceInitialized += MainWindow_SourceInitialized;


            _mainWindowViewModel = new MainWindowViewModel();

            // Must be set before the TaskText line below, which reaches this view model through
            // WindowManager and DataContext.
            DataContext = _mainWindowViewModel;

            // Register for asynchronous discovery state message event
            SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.NetworkExplorer.DiscoveryStateUpdated += _mainWindowViewModel.DiscoveryStateUpdated;

            // The startup view is the first content; ShowStartUpView also drops a connection if
            // one is already open.
            ShowStartUpView();
            (WindowManager.Instance.MainWindow.DataContext as MainWindowViewModel).TaskText =
               LocalizationUtilities.getLocalized("StatusBar.Tasks.Selection", new System.Windows.Controls.TextBlock(), "Text", TextBlock.TextProperty) as System.Windows.Controls.TextBlock;
        }
        #endregion

        #region IMainWindow implementation
        /// <summary>
        /// Returns to the startup screen, closing any open device connection first and restoring
        /// the 640 x 480 minimum size.
        /// </summary>
        public void ShowStartUpView()
        {
            minWidth = 640;
            minHeigth = 480;

            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected)
            {
                SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.disconnect();
            }

            ContentPlaceholder.Content = new StartupView();

        }

        /// <summary>
        /// Leaves any device session and clears the current configuration, then builds a selection
        /// view from the five flags, the shared view model and the current user.
        /// </summary>
        public void ShowDeviceJobSelectionView(bool isSimulatorListVisible, bool isMonitorModeLoaded, bool isConfigurationModeLoaded, bool isReportsManagementModeLoaded, bool isLogManagementModeLoaded)
        {

            minWidth = 640;
            minHeigth = 480;

            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected)
            {
                SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.disconnect();
            }


            // Reset only when a configuration is present, so the selection view starts with none
            // loaded.
            if (SafetyManagers.SafetySystemManager.SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable)
            {
                SafetyManagers.SafetySystemManager.SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();
            }

            ContentPlaceholder.Content = new DeviceJobSelectionView(isSimulatorListVisible, isMonitorModeLoaded, isConfigurationModeLoaded, isReportsManagementModeLoaded, isLogManagementModeLoaded, _mainWindowViewModel, SafetyManagers.UserManager.UserManager.Instance.CurrentUser);

        }

        public void ShowJobConfigurationView()
        {

            // A device configuration is read only for a connected device that is not a cloner;
            // when disconnected or on a cloner, the view opens directly on whatever configuration
            // is current.
            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected && (!SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner()))
            {
                SafetyManagers.DeviceManager.Driver.ReadConfigurationResult readResults;

                if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.readSafetySystemConfiguration(out readResults) != SafetyManagers.DeviceManager.Driver.CommandResult.cr_Success)
                {
                    SafetyManagers.LogManager.Instance.persistentAndVolatileLog(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.LastDriveException.ToString());

                    String errorString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.ReadConfigurationFailed", "Content");
                    String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ReadConfigurationFailed.Title", "Content");

                    System.Windows.MessageBox.Show(errorString, titleString);

                    // Returning here leaves the current content and minimum size unchanged.
                    return;
                }

                // A read can succeed but return an inconsistent configuration; that case is
                // refused too, with the same title but a different message.
                if (!readResults.IsConsistent)
                {
                    String warningString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.ReadConfigurationNotValid", "Content");
                    String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ReadConfigurationFailed.Title", "Content");

                    System.Windows.MessageBox.Show(warningString, titleString);

                    return;

                }

            }



            // The size is raised only after all checks pass, so a refused switch keeps the
            // previous minimum.
            minWidth = 700;
            minHeigth = 630;

            ContentPlaceholder.Content = new JobConfigurationModeView(DataContext as MainWindowViewModel, SafetyManagers.UserManager.UserManager.Instance.CurrentUser);

        }

        
        /// <summary>
        /// Used when a file is loaded while the configuration view is not shown. If connected, the
        /// user must agree to disconnect; on No, nothing changes. On Yes, or when not connected,
        /// the loaded configuration becomes current and the configuration view opens at 700 x 630.
        /// </summary>
        protected void openConfigurationFromSelectionView(SafetySystemConfiguration loadedConfiguration)
        {

            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected)
            {
                String infoString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.Disconnection.FromLoad", "Content");
                String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.Disconnection.FromLoad.Title", "Content");

                if (System.Windows.MessageBox.Show(infoString, titleString, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {


                    // A failed disconnect is only logged; the load still goes ahead.
                    if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.disconnect() == SafetyManagers.DeviceManager.Driver.CommandResult.cr_Error)
                    {
                        SafetyManagers.LogManager.Instance.persistentAndVolatileLog(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.LastDriveException.ToString());
                    }



                    SafetyManagers.SafetySystemManager.SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = loadedConfiguration;

                    minWidth = 700;
                    minHeigth = 630;
                    ContentPlaceholder.Content = new JobConfigurationModeView(DataContext as MainWindowViewModel, SafetyManagers.UserManager.UserManager.Instance.CurrentUser);
                }

            }
            else
            {
                SafetyManagers.SafetySystemManager.SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = loadedConfiguration;

                minWidth = 700;
                minHeigth = 630;
                ContentPlaceholder.Content = new JobConfigurationModeView(DataContext as MainWindowViewModel, SafetyManagers.UserManager.UserManager.Instance.CurrentUser);

            }
        }


        /// <summary>
        /// Used when a file is loaded while the configuration view is already shown. A connected
        /// device that does not match the file needs the user's consent to disconnect, and a
        /// configured cloner blocks the load. Otherwise the file becomes current and the open view
        /// model is refreshed in place, so the connection is kept.
        /// </summary>
        protected void openConfigurationFromConfigurationView(SafetySystemConfiguration loadedConfiguration)
        {
            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected)
            {
                // Compliance is checked before the cloner test, so a non-compliant cloner gets the
                // disconnect question rather than the cloner message.
                if (!SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.IsCompliantWith(loadedConfiguration))
                {
                    String infoString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.Disconnection.FromLoadNotCompliant", "Content");
                    String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.Disconnection.FromLoadNotCompliant.Title", "Content");

                    if (System.Windows.MessageBox.Show(infoString, titleString, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {

                        if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.disconnect() == SafetyManagers.DeviceManager.Driver.CommandResult.cr_Error)
                        {
                            SafetyManagers.LogManager.Instance.persistentAndVolatileLog(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.LastDriveException.ToString());

                        }

                        // Load but no action because the connected device is empty
                        SafetyManagers.SafetySystemManager.SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = loadedConfiguration;

                        ContentPlaceholder.Content = new JobConfigurationModeView(DataContext as MainWindowViewModel, SafetyManagers.UserManager.UserManager.Instance.CurrentUser);
                    }


                    // Either answer ends here; on No, the running configuration and view stay
                    // untouched.
                    return;


                }

                // A cloner that already holds a configuration refuses the load with no disconnect
                // offered.
                if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner() && (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.IsConfigured))
                {
                    String infoString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.Disconnection.ClonerNotEmpty", "Content");
                    String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.Disconnection.ClonerNotEmpty.Title", "Content");


                    System.Windows.MessageBox.Show(infoString, titleString);

                    return;

                }


                // Load but no action because the device is compliant to the loaded configuration
                SafetyManagers.SafetySystemManager.SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = loadedConfiguration;

                ((ContentPlaceholder.Content as ContentControl).DataContext as JobConfigurationModeViewModel).setCurrentConfiguration();

            }
            else
            {
                // Without a connection there is nothing to check, and a fresh view is built on the
                // loaded configuration.
                SafetyManagers.SafetySystemManager.SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = loadedConfiguration;

                ContentPlaceholder.Content = new JobConfigurationModeView(DataContext as MainWindowViewModel, SafetyManagers.UserManager.UserManager.Instance.CurrentUser);
            }

        }

        
        /// <summary>
        /// Lets the user pick a .cfg file, loads it through SafetySystemConfigurationManager and
        /// hands it to one of the two open methods, chosen by which view is currently shown.
        /// </summary>
        public void ShowConfigurationSreenFromLoadedJob()
        {

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.Filter = "Configuration file (*.cfg)|*.cfg";


            bool? result = dlg.ShowDialog();

            // This dialog returns true or false, so Value is read directly; cancelling ends with
            // no change.
            if (result.Value == false)
            {
                return;
            }


            // load the safety system configuration from the specified file           
            SafetySystemConfiguration loadedConfiguration = SafetyManagers.SafetySystemManager.SafetySystemConfigurationManager.Instance.LoadSafetySystemFromFile(dlg.FileName);

            
            // Abandon if the file is not correct (exception)
            if (loadedConfiguration == null)
            {

                // A null result means loading failed, so the current view and configuration stay
                // as they were.
                return;

            }


            // If loading is correct, then open the first configuration screen
            if (ContentPlaceholder.Content is JobConfigurationModeView)
            {           
                // When the configuration view is already shown, the open view model is refreshed
                // in place where possible; otherwise the content is replaced.
                openConfigurationFromConfigurationView(loadedConfiguration);
                                
            }
            else
            {
                openConfigurationFromSelectionView(loadedConfiguration);
            }


        }



        /// <summary>
        /// Opens the monitor view for the connected device. The minimum size is set to 700 x 630
        /// before the connection check, so it changes even when no connection is open and the
        /// content stays the same.
        /// </summary>
        public void ShowMonitorModeView()
        {
            minWidth = 700;
            minHeigth = 630;
            // The view is given the device object held by the driver commands, along with the
            // shared view model and the current user.
            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected)
                ContentPlaceholder.Content = new MonitorModeView(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem, _mainWindowViewModel, SafetyManagers.UserManager.UserManager.Instance.CurrentUser);
        }

        public void ShowReportsManagementModeView()
        {

            // Precondition: the current content must be a DeviceJobSelectionView; otherwise this
            // explicit cast throws InvalidCastException.
            DeviceJobSelectionView deviceJobSelectionView = (DeviceJobSelectionView)ContentPlaceholder.Content;

            DeviceJobSelectionViewModel deviceJobSelectionViewModel = (DeviceJobSelectionViewModel)deviceJobSelectionView.DataContext;

            // Check that a device is connected
            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected)
            {
                // Reports exist only on a cloner. A cloner's reports repository is read before the
                // view opens; any other device gets an unavailable message. Without a connection
                // the method does nothing.
                if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
                {
                    
                    // Ask for the reports repository and display it as DataGrid

                    if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.readSafetySystemCloningConfigurationReportsRepository() != SafetyManagers.DeviceManager.Driver.CommandResult.cr_Success)
                    {
                        SafetyManagers.LogManager.Instance.persistentAndVolatileLog(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.LastDriveException.ToString());


                        String errorString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.ReadReportsRepositoryFailed", "Content");
                        String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ReadReportsRepositoryFailed.Title", "Content");

                        System.Windows.MessageBox.Show(errorString, titleString);

                        return;                        
                    }


                    minWidth = 700;
                    minHeigth = 630;

                    ContentPlaceholder.Content = new Views.ReportsManagementMode.ReportsManagementModeView(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem, _mainWindowViewModel, SafetyManagers.UserManager.UserManager.Instance.CurrentUser);

                }
                else
                {

                    // Non-cloner devices have no reports view; the current content stays.
                    String warningString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.ReportsManagementNotAvailable", "Content");
                    String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ReportsManagementNotAvailable.Title", "Content");

                    System.Windows.MessageBox.Show(warningString, titleString);

                    return;

                }


            }

        }

                
        /// <summary>
        /// Opens the log view for a connected device. A non-cloner must first pass a configuration
        /// read, a consistency check and a configured check. Cloners skip those steps, and both
        /// kinds then need a successful log repository read.
        /// </summary>
        public void ShowLogManagementModeView()
        {

            // Check that a device is connected
            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected)
            {

                // The same read-and-consistency checks as ShowJobConfigurationView, applied only
                // to non-cloner devices.
                if (!SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
                {
                                    
                    // Read and check consistency
                    SafetyManagers.DeviceManager.Driver.ReadConfigurationResult readResults;

                    if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.readSafetySystemConfiguration(out readResults) != SafetyManagers.DeviceManager.Driver.CommandResult.cr_Success)
                    {
                        SafetyManagers.LogManager.Instance.persistentAndVolatileLog(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.LastDriveException.ToString());

                        String errorString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.ReadConfigurationFailed", "Content");
                        String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ReadConfigurationFailed.Title", "Content");

                        System.Windows.MessageBox.Show(errorString, titleString);

                        return;
                    }

                    if (!readResults.IsConsistent)
                    {
                        String warningString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.ReadConfigurationNotValid", "Content");
                        String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ReadConfigurationFailed.Title", "Content");

                        System.Windows.MessageBox.Show(warningString, titleString);

                        return;

                        
                    }

                    // Check that a configuration is loaded

                    if (!SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.IsConfigured)
                    {

                        // An unconfigured non-cloner device has no log to show, so the switch is
                        // refused.
                        String warningString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.LogManagementNotAvailable", "Content");
                        String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.LogManagementNotAvailable.Title", "Content");

                        System.Windows.MessageBox.Show(warningString, titleString);

                        return;

                    }



                }

                
                // Ask for the log and display it as DataGrid

                if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.readSafetySystemLogRepository() != SafetyManagers.DeviceManager.Driver.CommandResult.cr_Success)
                {
                    // Both cloner and non-cloner devices reach this read; on failure, the driver
                    // exception is logged before the message is shown.
                    SafetyManagers.LogManager.Instance.persistentAndVolatileLog(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.LastDriveException.ToString());


                    String errorString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.ReadLogRepositoryFailed", "Content");
                    String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ReadLogRepositoryFailed.Title", "Content");

                    System.Windows.MessageBox.Show(errorString, titleString);

                    return;                        
                }



                minWidth = 700;
                minHeigth = 630;

                ContentPlaceholder.Content = new Views.LogManagementMode.LogManagementModeView(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem, _mainWindowViewModel, SafetyManagers.UserManager.UserManager.Instance.CurrentUser);

            }


        }



        /// <summary>
        /// Returns true only when the dialog returns true. In that case the view model takes the
        /// new current user, the window goes back to startup (which drops any connection) and the
        /// status text is reset.
        /// </summary>
        public bool ShowUserChangeWindow()
        {

            Boolean ok;

            bool? result = new UserChangeWindow().ShowDialog();

            if ((result.HasValue) && ((bool)result))
            {
                // UserChangeWindow is expected to have updated UserManager.Instance.CurrentUser;
                // the view model copies it from there.
                _mainWindowViewModel.CurrentUser = SafetyManagers.UserManager.UserManager.Instance.CurrentUser;
                ShowStartUpView();
                _mainWindowViewModel.TaskText = LocalizationUtilities.getLocalized("StatusBar.Tasks.Selection", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock;
                ok = true;
            }
            else
                ok = false;

            return ok;

        }

        public void ShowUserPasswordChangeWindow()
        {
            new UserPasswordChangeWindow().ShowDialog();
        }


        // Only opened when the device is connected
        public void ShowConnectionConfigurationWindow()
        {
            
            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected)
            {
                // The connection settings are read from the device first, so the dialog edits the
                // device's current values.
                if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.readSafetySystemConnectionConfiguration() == SafetyManagers.DeviceManager.Driver.CommandResult.cr_Success)
                {
                    
                    // Only an IP network connection configuration opens the dialog; other
                    // configuration types end here without a message.
                    if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.EndPoint.ConnectionConfiguration is SafetySystemIPNetworkConnectionConfiguration)
                    {                        
                        Views.SafetySystemIPNetworkConnectionConfigurationWindow ipNetworkConnectionConfigurationWindow = new SafetySystemIPNetworkConnectionConfigurationWindow();
                        (ipNetworkConnectionConfigurationWindow.DataContext as SafetySystemIPNetworkConnectionConfigurationWindowViewModel).SafetySystemIPNetworkConnectionConfiguration = SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.EndPoint.ConnectionConfiguration as SafetySystemIPNetworkConnectionConfiguration;

                        // The dialog's view model holds the device's configuration object, and on
                        // OK whatever that view model then holds is written back.
                        bool? result = ipNetworkConnectionConfigurationWindow.ShowDialog();

                        if ((result.HasValue) && ((bool)result))
                        {
                                                        
                            // A write result of cr_Success shows a confirmation; any other result
                            // shows an error and is logged.
                            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.writeSafetySystemConnectionConfiguration((ipNetworkConnectionConfigurationWindow.DataContext as SafetySystemIPNetworkConnectionConfigurationWindowViewModel).SafetySystemIPNetworkConnectionConfiguration) == SafetyManagers.DeviceManager.Driver.CommandResult.cr_Success)
                            {
                                String infoString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.WriteConnectionConfigurationOK", "Content");
                                String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.WriteConnectionConfigurationOK.Title", "Content");

                                System.Windows.MessageBox.Show(infoString, titleString);
                                
                            }
                            else
                            {
                                String errorString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.WriteConnectionConfigurationFailed", "Content");
                                String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.WriteConnectionConfigurationFailed.Title", "Content");

                                System.Windows.MessageBox.Show(errorString, titleString);

                                               
                                // The log entry is written after the message box closes.
                                SafetyManagers.LogManager.Instance.persistentAndVolatileLog("Write safety system connection configuration failed. Last driver exception: " + SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.LastDriveException.ToString());

                            }

                        }

                    }


                }
                else
                {
                    String errorString = LanguageDictionary.CurrentDictionary.Translate<String>("MessageBox.ReadConnectionConfigurationFailed", "Content");
                    String titleString = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ReadConnectionConfigurationFailed.Title", "Content");

                    System.Windows.MessageBox.Show(errorString, titleString);

                    SafetyManagers.LogManager.Instance.persistentAndVolatileLog("Read safety system connection configuration failed. Last driver exception: " + SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.LastDriveException.ToString());
                }

            }

        }


        /// <summary>
        /// Modal about box; its result is not used.
        /// </summary>
        public void ShowAboutWindow()
        {
            AboutWindow aboutWindow = new AboutWindow();
            aboutWindow.ShowDialog();
        }

        public bool ShowDeviceConfigurationPasswordWindow(object deviceConfigurationPasswordViewModel)
        {
            // Owner ties the dialog to this window. Comparing with true maps both false and null
            // to false. The argument must be a DeviceConfigurationPasswordViewModel or the cast
            // throws.
            return new DeviceConfigurationPasswordWindow((DeviceConfigurationPasswordViewModel)deviceConfigurationPasswordViewModel) { Owner = this }.ShowDialog() == true;
        }

        #endregion

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // The handle is valid from SourceInitialized on. The null check guards against
            // FromHwnd finding no HwndSource for it.
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source != null)
            {
                source.AddHook(WindowProc);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This runs while the left button is down, which DragMove requires; the window follows
            // the mouse until release.
            DragMove();
        }

        /// <summary>
        /// Static hook over the window's messages. Only the message id matched below is handled,
        /// and every other message is left unhandled for WPF. The result is zero in all cases.
        /// </summary>
        private static IntPtr WindowProc(
              IntPtr hwnd,
              int msg,
              IntPtr wParam,
              IntPtr lParam,
              ref bool handled)
        {
            switch (msg)
            {
                // This id is routed to WmGetMinMaxInfo, which treats lParam as a pointer to
                // MINMAXINFO; handled stops WPF from processing it further.
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }

            return (IntPtr)0;
        }


        /// <summary>
        /// Copies the native MINMAXINFO out of lParam, fits the maximized size and position to the
        /// work area of the window's monitor, sets the minimum track size from the static fields
        /// and copies the block back. When no monitor is found, the block is written back
        /// unchanged.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            // Nearest monitor, so a window partly off-screen still gets a monitor handle.
            IntPtr monitor = Shell.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            if (monitor != System.IntPtr.Zero)
            {
                Shell.MONITORINFO monitorInfo = new Shell.MONITORINFO();
                Shell.GetMonitorInfo(monitor, monitorInfo);
                Shell.RECT rcWorkArea = monitorInfo.rcWork;
                Shell.RECT rcMonitorArea = monitorInfo.rcMonitor;
                // The maximized position is relative to the monitor, hence the difference. For a
                // monitor at (1920,0)-(3840,1080) with work area (1920,0)-(3840,1040), the
                // position is (0,0) and the size is 1920 x 1040.
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
                // The minimum is whatever the last view switch stored, for example 700 x 630 on
                // configuration, monitor, report and log views.
                mmi.ptMinTrackSize.x = (int)minWidth;
                mmi.ptMinTrackSize.y = (int)minHeigth;

            }

            // Without this copy back, the edits to the managed copy would never reach the system.
            Marshal.StructureToPtr(mmi, lParam, true);

        }

    }
}
