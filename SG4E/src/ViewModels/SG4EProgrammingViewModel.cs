/*
 * Backs the programming screen for an SG4E cascade: it shows the cascade's curtains in a left
 * panel and turns configuration reports, or their clones, into printable documents. The
 * constructor builds the left panel from the system's cascade devices with the first curtain
 * selected and links the panel's selection event to its own handler. The two getReportDocument
 * overloads work alike, each casting both reports to the SG4E cascade types and letting
 * SG4ECascadeReportDocument fill a new FixedDocument.
 */
using System;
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
    public class SG4EProgrammingViewModel : CustomProgrammingViewModel
    {
        #region Fields
        protected UserControl _leftPanelContainerContent;
        private SG4ELeftPanelViewModel _leftPanelViewModel;

        #endregion Fields

        #region Constructors
        public SG4EProgrammingViewModel(SG4ESafetySystem _safetySystem, User user):base()
        {
            // Cast throws if any cascade device is not an SG4ELightCurtain; index 0 selects the
            // first curtain.
            _leftPanelViewModel = new SG4ELeftPanelViewModel(_safetySystem.CascadeDevices.Cast<SG4ELightCurtain>().ToList(), 0, true);
            LeftPanelContainerContent = _leftPanelViewModel.Content;

            // The selection event is handled by the left panel itself; nothing else on this screen
            // listens to it.
            _leftPanelViewModel.LightCurtainSelectionChanged += new EventHandler<ChangeLightCurtainSelectionEventArgs>(_leftPanelViewModel.ResolutionLightCurtainSelectionChanged);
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

        public SG4ELeftPanelViewModel LeftPanelViewModel
        {
            get { return _leftPanelViewModel; }
        }

         #endregion Properties

        /// <summary>
        /// Both reports are cast with as, so a report of another type reaches the report document
        /// as null, just as a null previous report does.
        /// </summary>
        public override FixedDocument getReportDocument(SafetySystemConfigurationReport _currentReport, SafetySystemConfigurationReport _previousReport)
        {
            FixedDocument fixedDocument = new FixedDocument();
            SG4ECascadeReportDocument sg4eCascadeReportDocument = new SG4ECascadeReportDocument(_currentReport as SG4ECascadeReport, _previousReport as SG4ECascadeReport);
            sg4eCascadeReportDocument.GetDocument(fixedDocument);
            return fixedDocument;
        }

        /// <summary>
        /// Same steps as the overload above, for cloned reports; each call makes a new document.
        /// </summary>
        public override FixedDocument getReportDocument(SafetySystemConfigurationReportCloner _currentReport, SafetySystemConfigurationReportCloner _previousReport)
        {
            FixedDocument fixedDocument = new FixedDocument();
            SG4ECascadeReportDocument sg4eCascadeReportDocument = new SG4ECascadeReportDocument(_currentReport as SG4ECascadeReportCloner, _previousReport as SG4ECascadeReportCloner);
            sg4eCascadeReportDocument.GetDocument(fixedDocument);
            return fixedDocument;
        }

    }
}
