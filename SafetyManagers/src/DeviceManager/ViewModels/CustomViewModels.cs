using System.Windows.Controls;
using System.Windows.Documents;
using GalaSoft.MvvmLight;
using SafetySystemModel;

namespace SafetyManagers.DeviceManager.ViewModels
{
    /// <summary>
    /// Step 1 of the configuration mode: the family's left, middle and right panels.
    /// </summary>
    public abstract class CustomConfigurationViewModel : ViewModelBase
    {
        public abstract UserControl LeftPanelContainerContent { get; set; }
        public abstract UserControl MiddlePanelContainerContent { get; set; }
        public abstract UserControl RightPanelContainerContent { get; set; }
    }

    /// <summary>
    /// Step 2 of the configuration mode: the cascade and the report of what is written.
    /// </summary>
    public abstract class CustomProgrammingViewModel : ViewModelBase
    {
        public abstract UserControl LeftPanelContainerContent { get; set; }
        public abstract FixedDocument getReportDocument(SafetySystemConfigurationReport _currentReport, SafetySystemConfigurationReport _previousReport);
        public abstract FixedDocument getReportDocument(SafetySystemConfigurationReportCloner _currentReport, SafetySystemConfigurationReportCloner _previousReport);
    }

    /// <summary>
    /// The monitor: the family's left, middle and right panels over a connected system.
    /// </summary>
    public abstract class CustomMonitoringViewModel : ViewModelBase
    {
        public abstract UserControl LeftPanelContainerContent { get; set; }
        public abstract UserControl MiddlePanelContainerContent { get; set; }
        public abstract UserControl RightPanelContainerContent { get; set; }
    }

    /// <summary>
    /// The reports archive of a cloner: the drawing and the document of the report picked.
    /// </summary>
    public abstract class CustomReportsManagementViewModel : ViewModelBase
    {
        public abstract UserControl LeftPanelContainerContent { get; set; }
        public abstract SafetySystemConfigurationReport CurrentReport { get; set; }
        public abstract FixedDocument ReportDocument { get; }
    }

    /// <summary>
    /// The log of a device: the drawing and the document of the log read.
    /// </summary>
    public abstract class CustomLogManagementViewModel : ViewModelBase
    {
        public abstract UserControl LeftPanelContainerContent { get; set; }
        public abstract SafetySystemLogRepository CurrentLog { get; set; }
        public abstract FixedDocument LogDocument { get; }
    }
}
