/*
 * Drives the reports screen for an SG4E cascade. Setting CurrentReport rebuilds the left panel
 * from the report's configurations, each curtain getting its cascade position and the serial
 * number stored at the same index, or clears the panel when the report is null. ReportDocument
 * renders the current report on its own, with no previous report, into a new FixedDocument on
 * every read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using System.Windows.Documents;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.ViewModels;

using GalaSoft.MvvmLight;
using SafetySystemModel;
using SG4E;
using SG4E.SG4ELightCurtainModel;
using SG4E.Views;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers;
using System.Windows.Controls.Primitives;
using VelraRaLibrary.WPFControls;

namespace SG4E.ViewModels
{
    public class SG4EReportsManagementViewModel : CustomReportsManagementViewModel
    {
        #region Fields
        protected UserControl _leftPanelContainerContent;

        protected SafetySystemConfigurationReport _currentReport;
        #endregion Fields

        #region Constructors
        public SG4EReportsManagementViewModel()
            : base()
        {
            // Set through the properties, so the bound view gets change notices and the null
            // branch of CurrentReport runs.
            LeftPanelContainerContent = null;

            // No report selected
            CurrentReport = null;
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
        /// Gets or sets the CurrentReport.
        /// </summary>
        public override SafetySystemConfigurationReport CurrentReport
        {
            get
            {
                return _currentReport;
            }
            set
            {
                _currentReport = value;
                if (_currentReport != null)
                {
                    // Non-null reports are expected to be SG4ECascadeReport, because the device
                    // information read below comes from this cast.
                    SG4ECascadeReport report = _currentReport as SG4ECascadeReport;
                    List<SG4ELightCurtain> lightCurtains = new List<SG4ELightCurtain>();
                    foreach (SG4EConfiguration acm in _currentReport.SafetySystemConfiguration.Configurations)
                    {
                        // Positions follow list order: for two configurations the first curtain
                        // gets the position for index 0, the second the one for index 1, and both
                        // get the position for index 1 as the last.
                        SG4ELightCurtain sg4eLightCurtain = new SG4ELightCurtain(acm.getSG4EModelID(), SG4ESafetySystem.getCascadePositionFromIndex(_currentReport.SafetySystemConfiguration.Configurations.IndexOf(acm)), SG4ESafetySystem.getCascadePositionFromIndex(_currentReport.SafetySystemConfiguration.Configurations.Count - 1));
                        // ConfigurationsDeviceInformation must hold an entry at every
                        // configuration index; ElementAt throws if it is shorter.
                        sg4eLightCurtain.SerialNumber = report.ConfigurationsDeviceInformation.ElementAt<ConfigurationDeviceInformation>(_currentReport.SafetySystemConfiguration.Configurations.IndexOf(acm)).getSerialNumber();
                        lightCurtains.Add(sg4eLightCurtain);
                    }

                    // Passes -1 and false, as the log view does, where the configuration,
                    // monitoring and programming screens pass 0 and true.
                    SG4ELeftPanelViewModel leftPanelViewModel = new SG4ELeftPanelViewModel(lightCurtains, -1, false);
                    LeftPanelContainerContent = leftPanelViewModel.Content;
                }
                else
                {
                    LeftPanelContainerContent = null;
                }
            }
        }

        public override FixedDocument ReportDocument
        {
            get
            {
                if (_currentReport != null)
                {
                    FixedDocument currentReportDocument = new FixedDocument();
                    // Null is passed as the previous report, so the document is built from the
                    // current report alone.
                    SG4ECascadeReportDocument reportDocument = new SG4ECascadeReportDocument(_currentReport as SG4ECascadeReport, null);
                    reportDocument.GetDocument(currentReportDocument);
                    return currentReportDocument;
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
