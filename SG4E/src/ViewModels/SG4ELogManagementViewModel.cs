/*
 * Drives the log view for an SG4E cascade: setting CurrentLog rebuilds a left panel listing the
 * logged curtains, and LogDocument renders the current log as a printable document. The setter
 * reads the log's report as an SG4ECascadeReport and pairs each configuration with the device
 * information at the same index to get that curtain's serial number.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.ViewModels;

using SafetySystemModel;
using SG4E;
using SG4E.SG4ELightCurtainModel;
using SG4E.Views;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using VelraRaLibrary.WPFControls;

namespace SG4E.ViewModels
{
    public class SG4ELogManagementViewModel : CustomLogManagementViewModel
    {
        #region Fields
        protected UserControl _leftPanelContainerContent;

        protected SafetySystemLogRepository _currentLog;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Fields are set directly, so no change notices are raised; LogDocument returns null until
        /// a log is set.
        /// </summary>
        public SG4ELogManagementViewModel()
            : base()
        {
            _leftPanelContainerContent = null;
            _currentLog = null;
        }
        #endregion Constructors

        #region Properties
        public override UserControl LeftPanelContainerContent
        {
            get
            {
                return _leftPanelContainerContent;
            }
            set
            {
                _leftPanelContainerContent = value;
                RaisePropertyChanged("LeftPanelContainerContent");
            }
        }

        /// <summary>
        /// Gets or sets the CurrentLog.
        /// </summary>
        public override SafetySystemLogRepository CurrentLog
        {
            get
            {
                return _currentLog;
            }
            set
            {
                _currentLog = value;
                // The setter reads the value at once, so it expects a non-null log whose report is
                // an SG4ECascadeReport, since its device information is read below.
                SG4ECascadeReport report = _currentLog.Report as SG4ECascadeReport;
                List<SG4ELightCurtain> lightCurtains = new List<SG4ELightCurtain>();
                foreach (SG4EConfiguration acm in report.SafetySystemConfiguration.Configurations)
                {
                    SG4ELightCurtain sg4eLightCurtain = new SG4ELightCurtain(acm.getSG4EModelID(), SG4ESafetySystem.getCascadePositionFromIndex(report.SafetySystemConfiguration.Configurations.IndexOf(acm)), SG4ESafetySystem.getCascadePositionFromIndex(report.SafetySystemConfiguration.Configurations.Count - 1));
                    // Device information is matched to configurations by position: the curtain for
                    // configuration 2 gets the serial number at index 2 of
                    // ConfigurationsDeviceInformation, and ElementAt throws if that list is
                    // shorter.
                    sg4eLightCurtain.SerialNumber = report.ConfigurationsDeviceInformation.ElementAt<ConfigurationDeviceInformation>(_currentLog.Report.SafetySystemConfiguration.Configurations.IndexOf(acm)).getSerialNumber();
                    lightCurtains.Add(sg4eLightCurtain);
                }

                // A new left panel view model is made for each log, with -1 as the selected index
                // and false as last argument, where the configuration, monitoring and programming
                // screens pass 0 and true.
                SG4ELeftPanelViewModel leftPanelViewModel = new SG4ELeftPanelViewModel(lightCurtains, -1, false);
                LeftPanelContainerContent = leftPanelViewModel.Content;
            }
        }
        public override FixedDocument LogDocument
        {
            get
            {
                // Each read builds a new SG4ECascadeLogDocument from the current log and returns
                // its pages.
                if (_currentLog != null)
                {
                    SG4ECascadeLogDocument logDocument = new SG4ECascadeLogDocument(_currentLog);
                    return logDocument.GetLog();
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion Properties
    }
}
