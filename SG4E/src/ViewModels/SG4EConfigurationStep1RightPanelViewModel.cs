/*
 * Backs the right-hand panel of configuration step 1 for a cascade of light curtains, where every
 * device runs in either muting or blanking mode. The constructor checks the first device's
 * OSSD/EDM pair, builds the view and the list of function expanders, and then selects a device
 * through setLightCurtain. Binding setters write into the editable report, rebuild the middle
 * panel with setMiddlePanelContent, and raise the names in the update... methods so the view reads
 * the getters again. The Is...Changed and Area...Changed getters compare the editable report with
 * the constant one, and each read updates ChangesList and ChangesDetected. Zone edits reach the
 * protected-area middle panel through ProtectedAreaZoneEdited, and its edits come back through
 * editedZonesFromView.
 */
namespace SG4E.ViewModels
{
    using SafetySystemModel;
    using SG4E.QuadrifoglioPanels;
    using SG4E.SG4ELightCurtainModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using Localization;

    /// <summary>
    /// This class is the ViewModel for the right panel of step 1. 
    /// </summary>
    public class SG4EConfigurationStep1RightPanelViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Private members definition

        /// <summary>
        /// Index of the current selected light curtain
        /// </summary>
        protected int _selectedLightCurtainIndex;

        /// <summary>
        /// Index of the selected zone from the ListView attached to this class.
        /// </summary>
        protected int _selectedZoneIndex;

        /// <summary>
        /// Index of the selected function from the ListView of functions
        /// </summary>
        protected int _selectedFunctionIndex;

        /// <summary>
        /// Index of the selected blanking type in the blanking type list.
        /// </summary>
        protected int _blankingTypeSelectionBinding;

        /// <summary>
        /// Flag (true == 1) if the lists used in the right panel are being created, false otherwise. Avoid concurrent updates
        /// </summary>
        protected bool isUpdatingList;

        /// <summary>
        /// Original configuration report (the one read from barrier(s))
        /// </summary>
        protected SG4ESafetySystemConfiguration _constantReport;

        /// <summary>
        /// Editable configuration report
        /// </summary>
        protected SG4ESafetySystemConfiguration _editableReport;

        /// <summary>
        /// The View model related to the working context
        /// </summary>
        protected SG4EConfigurationViewModel _viewModel;

        /// <summary>
        /// The left panel of step 1, which contains all information about the overall configuration (ACT Settings and device configuration).
        /// </summary>
        protected SG4ELeftPanelViewModel _leftPanelViewModel;

        /// <summary>
        /// The view of this ViewModel
        /// </summary>
        protected SG4E.Views.SG4EConfigurationStep1RightPanelView _content;

        /// <summary>
        /// Backing field of FunctionsExpanders. It is replaced as a whole each time
        /// getFunctionsExpander runs, which happens in the constructor and on every mode switch,
        /// and it is never edited in place. panel_Expanded walks its items to collapse every
        /// expander but the one just opened.
        /// </summary>
        protected ItemsControl expanders;

        /// <summary>
        /// The LightCurtain initially selected by the user.
        /// </summary>
        protected int _initialLightCurtainIndex;

        /// <summary>
        /// Content of the expander opened last, as stored by panel_Expanded. It is null before any
        /// expander has been opened and again after a mode switch. setMiddlePanelContent tests its
        /// runtime type to pick the middle panel. Null, the muting/blanking selection panel and any
        /// other type without a case of its own fall through to the EDM variants.
        /// </summary>
        protected object functionPanel;

        /// <summary>
        /// Entries of the blanking type combo, built by updateBlankingTypeList. Entry 0 stands for
        /// the selected zone as it is allocated now. Entry k &gt; 0 stands for the alternative at
        /// index k - 1 of the available list for that zone. The constructor starts it at null, and
        /// it holds an empty list while no zone is selected.
        /// </summary>
        protected List<TextBlock> _blankingTypeSelectionList;

        protected UserControl _currentFunctionPanel;

        #endregion // Private members definition

        #region Public constructors

        /// <summary>
        /// Stores both reports as given, so every later edit made through the bindings lands in the
        /// editable report the caller passed, while the constant one stays the baseline for the
        /// change markers. The steps run in a fixed order: check the first device's OSSD/EDM pair,
        /// create the view with this as DataContext, build the expanders, and only then select the
        /// device. setLightCurtain reads the fields set before it and drives the zone notifications
        /// and the middle panel that the view binds to.
        /// </summary>
        public SG4EConfigurationStep1RightPanelViewModel(SG4EConfigurationViewModel _viewModel, SG4ELeftPanelViewModel _leftPanelViewModel, SG4ESafetySystemConfiguration _constantReport, SG4ESafetySystemConfiguration _editableReport, int _lightCurtainIndex, SoftwareVersion firmwareVersion)
        {
            this._viewModel = _viewModel;
            this._leftPanelViewModel = _leftPanelViewModel;
            this._constantReport = _constantReport;
            this._editableReport = _editableReport;

            // Only TMutingDelayMsEnabled reads the firmware version. When it is null, the muting
            // direction alone decides whether the delay control is enabled.
            FirmwareVersion = firmwareVersion;

            // Only the first device's configuration is checked. If its outputs are NPN and EDM is
            // enabled, the user sees a localized message and EDM is set to DISABLED in the
            // editable report. This matches the OSSDsSelection setter, which pairs NPN with EDM
            // disabled. The constant report is not touched, so if it still holds ENABLED,
            // IsEDMSelectionChanged shows the EDM section as changed as soon as the view reads it.
            if ((_editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getPnpNpnSelection() == SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.NPN
                && (_editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getEDMEnable() == SG4ELightCurtainModel.SG4EConfigurationACMCommon.EDMEnable.ENABLED)
            {
                string message = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ConfigurationCheck.EDMNPN", "Content");
                string title = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ConfigurationCheck.Title", "Content");
                System.Windows.MessageBox.Show(message, title);
                (_editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon).setEDMEnable(SG4ELightCurtainModel.SG4EConfigurationACMCommon.EDMEnable.DISABLED);
            }

            // The view is created here and bound to this view model before the expander list
            // exists. FunctionsExpanders then raises its change into a view whose DataContext is
            // already set.
            _content = new SG4E.Views.SG4EConfigurationStep1RightPanelView();
            _content.DataContext = this;

            // The UserControl property is set inside the constructor.    
            FunctionsExpanders = getFunctionsExpander();

            // The first selection.
            this._initialLightCurtainIndex = _lightCurtainIndex;

            // The blanking type list starts empty. setLightCurtain below fills it through the
            // SelectedZoneIndex setter and updateBlankingTypeList when the selected device is in
            // blanking mode.
            _blankingTypeSelectionList = null;

            // Selects zone 0 of the initial device when it has zones and -1 otherwise, then picks
            // the middle panel. This must come last because it reads the selected index, the
            // reports and the view model of the owning view.
            setLightCurtain(this._initialLightCurtainIndex);
        }

        #endregion // Public constructors

        #region Properties

        /// <summary>
        /// The firmware version of the device.
        /// </summary>
        private SoftwareVersion FirmwareVersion { get; set; }

        /// <summary>
        /// The underlying UserControl
        /// </summary>
        public UserControl Content { get { return _content; } }

        /// <summary>
        /// FunctionsExpanders is the elements that shows all the available functions that can be configured for the selected barrier.
        /// </summary>
        public ItemsControl FunctionsExpanders
        {
            get
            {
                return expanders;
            }
            set
            {
                expanders = value;
                // Raising the change makes the view swap in the new ItemsControl after a mode
                // switch has rebuilt it.
                RaisePropertyChanged("FunctionsExpanders");
            }
        }

        /// <summary>
        /// Returns the Items Control that rapresents the expanders panels with all the function that can be configured.
        /// </summary>
        /// <returns>An ItemsControl holding the expanders of the functions panels.</returns>
        protected ItemsControl getFunctionsExpander()
        {
            // Each call returns a new ItemsControl over a freshly built expander list. Any
            // expanded state of the previous list is lost, and the EDM expander opens again.
            // Building the list in muting mode also calls setMiddlePanelContent as a side effect.
            return new ItemsControl
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalContentAlignment = System.Windows.VerticalAlignment.Top,
                ItemsSource = getCurrentExpandersFunctionsPanels(),
            };
        }

        /// <summary>
        /// Index into the selected device's allocated zone list, or -1 when no zone is selected.
        /// For -1, every zone getter below returns 0 and every zone setter returns at once. Among
        /// the methods shown, only updateZoneIndex assigns it, so isUpdatingList is true while the
        /// setter body runs.
        /// </summary>
        protected int SelectedZoneIndex
        {
            get
            {
                return this._selectedZoneIndex;
            }

            set
            {
                this._selectedZoneIndex = value;

                // The mode of the device at _selectedLightCurtainIndex decides which group of
                // notifications goes out. A configuration that is neither muting nor blanking
                // throws.
                if (_editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) is SG4ELightCurtainModel.SG4EConfigurationACMMuting)
                {
                    updateProtectedAreaMuting();
                }
                else if (_editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) is SG4ELightCurtainModel.SG4EConfigurationACMBlanking)
                {
                    // The combo list is rebuilt before the protected-area names are raised.
                    // Rebuilding it sets BlankingTypeSelectionBinding to 0 or -1, and because
                    // isUpdatingList is set this only moves the combo. It does not replace the
                    // zone. The view then reads the dimension and position values for the new zone
                    // with the matching choices in place.
                    updateBlankingTypeList();

                    updateProtectedAreaBlanking();
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Like the other Is...Changed getters, it keeps only its own entry in ChangesList.
        /// updateCommonFunctions raises it first.
        /// </summary>
        public Visibility IsMutingBlankingSelectionChanged
        {
            get
            {
                SafetyDeviceConfiguration current = _editableReport.Configurations.First();
                SafetyDeviceConfiguration constant = _constantReport.Configurations.First();

                // Clearing the entry first keeps the name out of ChangesList whenever both first
                // devices are in the same mode. Only the mismatch branch below adds it back. When
                // the modes differ, the list is replaced twice in one read.
                UpdateChanges("IsMutingBlankingSelectionChanged", false);
                if (current is SG4ELightCurtainModel.SG4EConfigurationACMBlanking
                    && constant is SG4ELightCurtainModel.SG4EConfigurationACMBlanking)
                {
                    // Same kind on both sides means the mode is unchanged.
                    return Visibility.Collapsed;
                }
                else if (current is SG4ELightCurtainModel.SG4EConfigurationACMMuting
                && constant is SG4ELightCurtainModel.SG4EConfigurationACMMuting)
                {
                    // Unchanged gives Collapsed here, while the other Is...Changed getters give
                    // Hidden. This marker therefore takes no layout space when unchanged, and the
                    // others keep theirs.
                    return Visibility.Collapsed;
                }
                else
                {
                    UpdateChanges("IsMutingBlankingSelectionChanged", true);
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Compares the PNP/NPN choice of the first device in each report, matching the
        /// OSSDsSelection setter, which writes only to that device. A constant first configuration
        /// that is not ACMCommon counts as changed, while an editable one that is not ACMCommon
        /// throws. In either outcome ChangesList is brought in line before the visibility is
        /// returned.
        /// </summary>
        public Visibility IsOSSDsSelectionChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                SG4ELightCurtainModel.SG4EConfigurationACMCommon constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsOSSDsSelectionChanged", true);
                    return Visibility.Visible;
                }

                bool equal = currentConf.getPnpNpnSelection().Equals(constantConf.getPnpNpnSelection());

                UpdateChanges("IsOSSDsSelectionChanged", !equal);

                if (!equal)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Compares the EDM choice of the first devices in the same pattern. Worked case: a
        /// constant PNP/ENABLED device switched to NPN in the panel has EDM forced to DISABLED by
        /// the OSSDsSelection setter. Once the view reads them, this marker and
        /// IsOSSDsSelectionChanged both turn Visible and both names appear in ChangesList.
        /// </summary>
        public Visibility IsEDMSelectionChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                SG4ELightCurtainModel.SG4EConfigurationACMCommon constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsEDMSelectionChanged", true);
                    return Visibility.Visible;
                }

                bool equal = currentConf.getEDMEnable().Equals(constantConf.getEDMEnable());
                UpdateChanges("IsEDMSelectionChanged", !equal);

                if (!equal)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Compares only the first devices, although the ReductionRangeSelection setter writes the
        /// same value to every device of the cascade. After an edit made through this panel, every
        /// device therefore holds what the first one holds.
        /// </summary>
        public Visibility IsReductionRangeSelectionChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                SG4ELightCurtainModel.SG4EConfigurationACMCommon constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsReductionRangeSelectionChanged", true);
                    return Visibility.Visible;
                }

                bool equal = currentConf.getReductionRange().Equals(constantConf.getReductionRange());
                UpdateChanges("IsReductionRangeSelectionChanged", !equal);

                if (!equal)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Coding is compared on the first devices only, like the reduction range. The
        /// CodingSelection setter also writes the value to every device.
        /// </summary>
        public Visibility IsCodingSelectionChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                SG4ELightCurtainModel.SG4EConfigurationACMCommon constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsCodingSelectionChanged", true);
                    return Visibility.Visible;
                }

                bool equal = currentConf.getCoding().Equals(constantConf.getCoding());
                UpdateChanges("IsCodingSelectionChanged", !equal);

                if (!equal)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Requires the editable first device to be a blanking configuration and throws otherwise.
        /// A constant device in muting mode, as after a switch from muting to blanking, makes the
        /// section count as changed without comparing the restart modes.
        /// </summary>
        public Visibility IsRestartSelectionBlankingChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsRestartSelectionBlankingChanged", true);
                    return Visibility.Visible;
                }

                bool equal = currentConf.getRestartMode().Equals(constantConf.getRestartMode());
                UpdateChanges("IsRestartSelectionBlankingChanged", !equal);

                if (!equal)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// In muting mode the restart section covers two values: the restart mode and the override
        /// restart mode. Changing either one shows the marker. For example, MANUAL restart in both
        /// reports with override restart changed from NORMAL to AUTO gives Visible and adds the
        /// name.
        /// </summary>
        public Visibility IsRestartSelectionMutingChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                SG4ELightCurtainModel.SG4EConfigurationACMMuting constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsRestartSelectionMutingChanged", true);
                    return Visibility.Visible;
                }

                if (currentConf.getRestartMode().Equals(constantConf.getRestartMode()) && currentConf.getOverrideRestartMode().Equals(constantConf.getOverrideRestartMode()))
                {
                    UpdateChanges("IsRestartSelectionMutingChanged", false);

                    return Visibility.Hidden;
                }
                else
                {
                    UpdateChanges("IsRestartSelectionMutingChanged", true);

                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The direction section counts as changed if the T/L selection, the T12 multiplier, the
        /// T12 maximum seconds or the T muting delay differ.
        /// </summary>
        public Visibility IsMutingDirectionSelectionChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                SG4ELightCurtainModel.SG4EConfigurationACMMuting constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsMutingDirectionSelectionChanged", true);
                    return Visibility.Visible;
                }

                // All four values must match for the direction section to count as unchanged.
                if (currentConf.getMutingSelectionTL().Equals(constantConf.getMutingSelectionTL())
                    && currentConf.T12Multiplier.Equals(constantConf.T12Multiplier)
                    && currentConf.T12MaxSeconds.Equals(constantConf.T12MaxSeconds)
                    && currentConf.TMutingDelay.Equals(constantConf.TMutingDelay))
                {
                    UpdateChanges("IsMutingDirectionSelectionChanged", false);

                    return Visibility.Hidden;
                }
                else
                {
                    UpdateChanges("IsMutingDirectionSelectionChanged", true);
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Compares the MutingFilter property of the two first devices. Like every muting marker,
        /// it throws when the editable first device is in blanking mode.
        /// </summary>
        public Visibility IsMutingFilterSelectionChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                SG4ELightCurtainModel.SG4EConfigurationACMMuting constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsMutingFilterSelectionChanged", true);
                    return Visibility.Visible;
                }

                if (currentConf.MutingFilter.Equals(constantConf.MutingFilter))
                {
                    UpdateChanges("IsMutingFilterSelectionChanged", false);
                    return Visibility.Hidden;
                }
                else
                {
                    UpdateChanges("IsMutingFilterSelectionChanged", true);
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Compares OverrideTimeoutMinutes, the value the OverrideTimeout property edits.
        /// </summary>
        public Visibility IsOverrideTimeoutSelectionChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                SG4ELightCurtainModel.SG4EConfigurationACMMuting constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsOverrideTimeoutSelectionChanged", true);
                    return Visibility.Visible;
                }

                if (currentConf.OverrideTimeoutMinutes.Equals(constantConf.OverrideTimeoutMinutes))
                {
                    UpdateChanges("IsOverrideTimeoutSelectionChanged", false);
                    return Visibility.Hidden;
                }
                else
                {
                    UpdateChanges("IsOverrideTimeoutSelectionChanged", true);
                    return Visibility.Visible;
                }
            }
        }

        public Visibility IsMutingTimeoutSelectionChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                SG4ELightCurtainModel.SG4EConfigurationACMMuting constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsMutingTimeoutSelectionChanged", true);
                    return Visibility.Visible;
                }

                // The timeouts are objects compared with Equals, and MutingTimeoutValueBinding
                // builds a new finite object on every edit. Whether two finite timeouts with the
                // same minutes match therefore depends on how the timeout classes implement
                // Equals.
                if (currentConf.getMutingTimeout().Equals(constantConf.getMutingTimeout()))
                {
                    UpdateChanges("IsMutingTimeoutSelectionChanged", false);
                    return Visibility.Hidden;
                }
                else
                {
                    UpdateChanges("IsMutingTimeoutSelectionChanged", true);
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Compares the edge/level override mode, the value OverrideModeSelection edits.
        /// OverrideModeDirectiveLabelVisibility and the middle panel choice for both override
        /// expanders read the same value.
        /// </summary>
        public Visibility IsOverrideModeSelectionChanged
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                SG4ELightCurtainModel.SG4EConfigurationACMMuting constantConf = _constantReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;

                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (constantConf == null)
                {
                    UpdateChanges("IsOverrideModeSelectionChanged", true);
                    return Visibility.Visible;
                }

                bool equal = currentConf.getOverrideImpulsiveMantained().Equals(constantConf.getOverrideImpulsiveMantained());
                UpdateChanges("IsOverrideModeSelectionChanged", !equal);

                if (!equal)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Compares the zone list and the partial flag of each configuration, and returns Visible at
        /// the first one that differs. When none differs, or the list is empty, the result is
        /// Hidden.
        /// </summary>
        public Visibility AreaMutingZonesChanged
        {
            get
            {
                // Unlike the other markers, this walks every device of the cascade and pairs
                // editable and constant configurations by position. This matches the zone setters,
                // which edit the device at _selectedLightCurtainIndex rather than the first one.
                // An editable device that is not a muting configuration throws. A constant one
                // that is not muting counts as changed.
                for (int i = 0; i < _editableReport.Configurations.Count; i++)
                {
                    SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(i) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                    SG4ELightCurtainModel.SG4EConfigurationACMMuting constantConf = _constantReport.Configurations.ElementAt(i) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;

                    if (currentConf == null)
                    {
                        throw new NotImplementedException();
                    }

                    if (constantConf == null)
                    {
                        UpdateChanges("AreaMutingZonesChanged", true);
                        return Visibility.Visible;
                    }

                    // SequenceEqual compares the zone lists element by element with each zone's
                    // Equals, so what counts as a changed zone rests on MutingZone's Equals. A
                    // difference in the partial flag alone also counts. The first differing device
                    // ends the loop, and later devices are not examined.
                    if (!currentConf.getAllocatedMutingZonesArray().SequenceEqual(constantConf.getAllocatedMutingZonesArray())
                        || !currentConf.PartialMuting.Equals(constantConf.PartialMuting))
                    {
                        UpdateChanges("AreaMutingZonesChanged", true);
                        return Visibility.Visible;
                    }
                }

                // Reached when no configuration differs.
                UpdateChanges("AreaMutingZonesChanged", false);
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Blanking counterpart of AreaMutingZonesChanged. For each device it compares the
        /// allocated blanking zones and the reduced resolution, returns Visible at the first
        /// mismatch, and returns Hidden when nothing differs or the report holds no devices.
        /// </summary>
        public Visibility AreaBlankingZonesChanged
        {
            get
            {
                for (int i = 0; i < _editableReport.Configurations.Count; i++)
                {
                    SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(i) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                    SG4ELightCurtainModel.SG4EConfigurationACMBlanking constantConf = _constantReport.Configurations.ElementAt(i) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;

                    if (currentConf == null)
                    {
                        throw new NotImplementedException();
                    }

                    if (constantConf == null)
                    {
                        UpdateChanges("AreaBlankingZonesChanged", true);
                        return Visibility.Visible;
                    }

                    if (!currentConf.getAllocatedBlankingZoneList().SequenceEqual(constantConf.getAllocatedBlankingZoneList())
                        || !currentConf.ReducedResolution.Equals(constantConf.ReducedResolution))
                    {
                        UpdateChanges("AreaBlankingZonesChanged", true);
                        return Visibility.Visible;
                    }
                }

                UpdateChanges("AreaBlankingZonesChanged", false);
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Backing field of ChangesDetected. UpdateChanges sets it to true as soon as any marker
        /// name is left in ChangesList.
        /// </summary>
        protected bool _changesDetected = false;

        public bool ChangesDetected
        {
            get { return _changesDetected; }
            set
            {
                // Raises PropertyChanged only on an actual flip. The many UpdateChanges calls made
                // from marker getters therefore notify the view only when the overall state turns
                // between changed and unchanged.
                if (_changesDetected == value)
                {
                    return;
                }
                _changesDetected = value;
                RaisePropertyChanged("ChangesDetected");
            }
        }

        /// <summary>
        /// Names of the change markers that currently report a difference, each listed once. Apart
        /// from the Clear in the MutingBlankingSelection setter, only UpdateChanges adds or removes
        /// names.
        /// </summary>
        protected System.Collections.Generic.List<string> _changesList = new List<string>();

        /// <summary>
        /// UpdateChanges replaces the list at each change, so PropertyChanged tells the view.
        /// </summary>
        public System.Collections.Generic.List<string> ChangesList
        {
            get { return _changesList; }
            set
            {
                // The comparison is by reference, so assigning the same list object does nothing.
                // An in-place edit such as the Clear in MutingBlankingSelection sends no notice by
                // itself. The view learns of it when a later UpdateChanges call replaces the list.
                if (_changesList == value)
                {
                    return;
                }
                _changesList = value;
                RaisePropertyChanged("ChangesList");
            }
        }

        /// <summary>
        /// True only while the first device's restart mode is MANUAL. updateMutingFunctions raises
        /// this name, and RestartSelection calls that method for muting devices, so the override
        /// restart control follows every restart edit.
        /// </summary>
        public bool OverrideRestartEnabled
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (currentConf.getRestartMode().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.RestartMode.MANUAL))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// EDM can be edited only with PNP outputs. This agrees with the OSSDsSelection setter and
        /// the constructor check, which both keep EDM disabled with NPN, so an NPN device never
        /// shows an editable EDM choice.
        /// </summary>
        public bool EDMEnabled
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (currentConf.getPnpNpnSelection().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.PNP))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// True for a finite muting timeout, which enables the minute control. For an infinite
        /// timeout, MutingTimeoutValueBinding reads 0 and this control stays disabled.
        /// </summary>
        public bool IsMutingTimeoutFiniteValuesEnabled
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (currentConf.getMutingTimeout() is SG4ELightCurtainModel.SG4EMutingTimeoutValueFinite)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Shown only while the muting timeout is not finite, which is the inverse of
        /// IsMutingTimeoutFiniteValuesEnabled. Both names are raised together by
        /// updateMutingFunctions.
        /// </summary>
        public Visibility MutingTimeoutDirectiveLabelVisibility
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (currentConf.getMutingTimeout() is SG4ELightCurtainModel.SG4EMutingTimeoutValueFinite)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Shown for every override mode except LEVEL, so the edge-triggered choice shows it.
        /// </summary>
        public Visibility OverrideModeDirectiveLabelVisibility
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (currentConf.getOverrideImpulsiveMantained().Equals(SG4ELightCurtainModel.SG4EConfigurationACMMuting.OverrideImpulsiveMantained.LEVEL))
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Shown only when override restart is not NORMAL and restart is not AUTO. For example,
        /// MANUAL restart with AUTO override restart shows it, while AUTO restart hides it whatever
        /// the override restart mode is.
        /// </summary>
        public Visibility OverrideRestartDirectiveLabelVisibility
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (currentConf.getOverrideRestartMode().Equals(SG4ELightCurtainModel.SG4EConfigurationACMMuting.OverrideRestartMode.NORMAL))
                {
                    return Visibility.Hidden;
                }
                else if (currentConf.getRestartMode().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.RestartMode.AUTO))
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Shown for any output selection other than PNP. It pairs with EDMEnabled, which locks the
        /// EDM choice in that case.
        /// </summary>
        public Visibility OSSDAlertLabelVisibility
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (currentConf.getPnpNpnSelection() == SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.PNP)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Shown when a T muting delay above zero is stored. updateMutingFunctions raises it, so a
        /// TMutingDelayMs edit from 0 to 100 shows it and one back to 0 hides it.
        /// </summary>
        public Visibility MutingDirectionAlertLabelVisibility
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (currentConf.TMutingDelay > 0)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        #endregion // Properties

        #region FING and FING BINDING methods

        /// <summary>
        /// Updates all the functions that are in common for both the panels (blanking and muting).
        /// </summary>
        protected void updateCommonFunctions()
        {
            // Raises the names that the OSSD, EDM, range, coding and restart controls bind to.
            // Raising the Is...Changed names also makes a bound view read those getters again, and
            // that read is what refreshes ChangesList and ChangesDetected. Nothing here computes a
            // change directly.
            RaisePropertyChanged("OSSDsSelection");
            RaisePropertyChanged("EDMSelection");
            RaisePropertyChanged("ReductionRangeSelection");
            RaisePropertyChanged("CodingSelection");
            RaisePropertyChanged("RestartSelection");
            RaisePropertyChanged("IsMutingBlankingSelectionChanged");
            RaisePropertyChanged("IsOSSDsSelectionChanged");
            RaisePropertyChanged("IsEDMSelectionChanged");
            RaisePropertyChanged("IsReductionRangeSelectionChanged");
            RaisePropertyChanged("IsCodingSelectionChanged");
            RaisePropertyChanged("EDMEnabled");
            RaisePropertyChanged("OSSDAlertLabelVisibility");
        }

        /// <summary>
        /// Updates all the functions relative to the blanking case.
        /// </summary>
        protected void updateBlankingFunctions()
        {
            // Blanking has one extra marker to refresh. RestartSelection calls this after
            // updateCommonFunctions for blanking devices.
            RaisePropertyChanged("IsRestartSelectionBlankingChanged");
        }

        /// <summary>
        /// Updates all the functions relative to the muting case.
        /// </summary>
        protected void updateMutingFunctions()
        {
            // These names make the view call muting getters, and each of them throws unless the
            // first device is a muting configuration. The callers shown run it only after a switch
            // to muting or from setters that have already checked for a muting device.
            RaisePropertyChanged("IsRestartSelectionMutingChanged");
            RaisePropertyChanged("OverrideRestartSelection");
            RaisePropertyChanged("OverrideRestartEnabled");
            RaisePropertyChanged("MutingDirectionSelection");
            RaisePropertyChanged("OverrideModeSelection");
            RaisePropertyChanged("IsMutingDirectionSelectionChanged");
            RaisePropertyChanged("IsOverrideModeSelectionChanged");
            RaisePropertyChanged("IsMutingFilterSelectionChanged");
            RaisePropertyChanged("IsMutingTimeoutSelectionChanged");
            RaisePropertyChanged("IsMutingTimeoutInfinite");
            RaisePropertyChanged("IsMutingTimeoutFiniteValuesEnabled");
            RaisePropertyChanged("MutingTimeoutValueIncrementBinding");
            RaisePropertyChanged("MutingTimeoutValueMinBinding");
            RaisePropertyChanged("MutingTimeoutValueMaxBinding");
            RaisePropertyChanged("MutingTimeoutValueBinding");
            RaisePropertyChanged("T12MultiplierEnabled");
            RaisePropertyChanged("TMutingDelayMsEnabled");
            RaisePropertyChanged("TMutingDelayMs");
            RaisePropertyChanged("IsOverrideTimeoutSelectionChanged");
            RaisePropertyChanged("OverrideRestartDirectiveLabelVisibility");
            RaisePropertyChanged("OverrideModeDirectiveLabelVisibility");
            RaisePropertyChanged("MutingTimeoutDirectiveLabelVisibility");
            RaisePropertyChanged("T12Multiplier");
            RaisePropertyChanged("MutingDirectionAlertLabelVisibility");
        }

        /// <summary>
        /// Updates all the functions relative to the protected area of the Muting case.
        /// </summary>
        protected void updateProtectedAreaMuting()
        {
            // Refreshes the resolution figures, the brush, the editing and teach-in permissions,
            // the partial flag, and every value, limit and millimetre form of the selected muting
            // zone. It runs from the SelectedZoneIndex setter and at the end of the
            // IsPartialMuting setter.
            RaisePropertyChanged("EffectiveSafetyProtectionClass");
            RaisePropertyChanged("MaximumNonDetectableObject");
            RaisePropertyChanged("EffectiveResolution");
            RaisePropertyChanged("MechanicalResolution");
            RaisePropertyChanged("ProtectedAreaInformationBrush");
            RaisePropertyChanged("CanEditProtectedArea");
            RaisePropertyChanged("CanTeach");
            RaisePropertyChanged("IsPartialMuting");
            RaisePropertyChanged("MutingDimensionValueBinding");
            RaisePropertyChanged("MutingDimensionValueMaxBinding");
            RaisePropertyChanged("MutingDimensionValueMinBinding");
            RaisePropertyChanged("MutingDimensionValueIncrementBinding");
            RaisePropertyChanged("MutingDimensionValueBindingMM");
            RaisePropertyChanged("MutingPositionValueBinding");
            RaisePropertyChanged("MutingPositionValueMaxBinding");
            RaisePropertyChanged("MutingPositionValueMinBinding");
            RaisePropertyChanged("MutingPositionValueIncrementBinding");
            RaisePropertyChanged("MutingPositionValueBindingMM");
            RaisePropertyChanged("AreaMutingZonesChanged");
        }

        /// <summary>
        /// Updates all the functions relative to the protected area of the Blanking case.
        /// </summary>
        protected void updateProtectedAreaBlanking()
        {
            // Raises the same resolution and permission names as the muting version. It adds the
            // reduced resolution group and the dimension, position and tolerance values of the
            // selected blanking zone, each with its limits and millimetre form.
            RaisePropertyChanged("EffectiveSafetyProtectionClass");
            RaisePropertyChanged("MaximumNonDetectableObject");
            RaisePropertyChanged("EffectiveResolution");
            RaisePropertyChanged("MechanicalResolution");
            RaisePropertyChanged("ProtectedAreaInformationBrush");
            RaisePropertyChanged("CanEditProtectedArea");
            RaisePropertyChanged("CanTeach");
            RaisePropertyChanged("ReducedResolutionValueBinding");
            RaisePropertyChanged("ReducedResolutionValueBindingMM");
            RaisePropertyChanged("ReducedResolutionValueIncrementBinding");
            RaisePropertyChanged("ReducedResolutionValueMaxBinding");
            RaisePropertyChanged("ReducedResolutionValueMinBinding");
            RaisePropertyChanged("AreaBlankingZonesChanged");

            RaisePropertyChanged("BlankingDimensionValueBinding");
            RaisePropertyChanged("BlankingDimensionValueMaxBinding");
            RaisePropertyChanged("BlankingDimensionValueMinBinding");
            RaisePropertyChanged("BlankingDimensionValueIncrementBinding");
            RaisePropertyChanged("BlankingDimensionValueBindingMM");
            RaisePropertyChanged("BlankingDimensionToleranceValueBinding");
            RaisePropertyChanged("BlankingDimensionToleranceValueMaxBinding");
            RaisePropertyChanged("BlankingDimensionToleranceValueMinBinding");
            RaisePropertyChanged("BlankingDimensionToleranceValueIncrementBinding");
            RaisePropertyChanged("BlankingDimensionToleranceValueBindingMM");
            RaisePropertyChanged("BlankingPositionValueBinding");
            RaisePropertyChanged("BlankingPositionValueMaxBinding");
            RaisePropertyChanged("BlankingPositionValueMinBinding");
            RaisePropertyChanged("BlankingPositionValueIncrementBinding");
            RaisePropertyChanged("BlankingPositionValueBindingMM");
            RaisePropertyChanged("BlankingPositionToleranceValueBinding");
            RaisePropertyChanged("BlankingPositionToleranceValueMaxBinding");
            RaisePropertyChanged("BlankingPositionToleranceValueMinBinding");
            RaisePropertyChanged("BlankingPositionToleranceValueIncrementBinding");
            RaisePropertyChanged("BlankingPositionToleranceValueBindingMM");
        }

        #endregion // FING and FING BINDING methods

        #region FING BINDING properties

        /// <summary>
        /// Property to set/get the current platform selection.
        /// </summary>
        public bool MutingBlankingSelection
        {
            get
            {
                // The mode is read from the first device. The setter below converts every device
                // together, so the first device speaks for the whole cascade.
                SafetyDeviceConfiguration first = _editableReport.Configurations.First();
                if (first is SG4ELightCurtainModel.SG4EConfigurationACMMuting)
                {
                    return true;
                }
                else if (first is SG4ELightCurtainModel.SG4EConfigurationACMBlanking)
                {
                    return false;
                }
                // A first configuration of neither kind throws, so the bound selection control
                // needs one of the two modes to be present.
                throw new NotImplementedException();
            }
            set
            {
                // The other mode's changes go; the rebuilt panels list the changes again as
                // their bindings read them.
                ChangesList.Clear();
                // The open panel goes with the old expanders; the middle panel falls back to EDM,
                // the expander that opens expanded.
                functionPanel = null;
                // Each device is rebuilt as the other kind from its current configuration, through
                // the target type's constructor that takes an ACMCommon. Choosing the current mode
                // again still rebuilds every configuration object.
                List<SG4ELightCurtainModel.SG4EConfiguration> configurations = new List<SG4ELightCurtainModel.SG4EConfiguration>();
                if (value == true)
                {
                    for (int i = 0; i < this._editableReport.Configurations.Count; i++)
                    {
                        configurations.Add(new SG4ELightCurtainModel.SG4EConfigurationACMMuting(_editableReport.Configurations.ElementAt(i) as SG4ELightCurtainModel.SG4EConfigurationACMCommon));
                    }

                    // The report's list is replaced rather than edited. Configuration objects
                    // handed out before the switch, such as the one held by an earlier middle
                    // panel view model, are no longer part of the report.
                    _editableReport.Configurations = configurations.ToList<SafetyDeviceConfiguration>();

                    // The expanders depend on the mode, so they are rebuilt. The middle panel is then
                    // chosen, and only after that are notifications raised.
                    FunctionsExpanders = getFunctionsExpander();
                    setMiddlePanelContent();
                    updateCommonFunctions();
                    updateMutingFunctions();
                }
                else
                {
                    for (int i = 0; i < this._editableReport.Configurations.Count; i++)
                    {
                        configurations.Add(new SG4ELightCurtainModel.SG4EConfigurationACMBlanking(_editableReport.Configurations.ElementAt(i) as SG4ELightCurtainModel.SG4EConfigurationACMCommon));
                    }

                    _editableReport.Configurations = configurations.ToList<SafetyDeviceConfiguration>();

                    // Blanking follows the same order. updateMutingFunctions is left out because
                    // its names bind to getters that throw for blanking devices.
                    FunctionsExpanders = getFunctionsExpander();
                    setMiddlePanelContent();
                    updateCommonFunctions();
                }

                // Reselects the selected device, so the zone index and middle panel are worked out
                // again against the new configuration objects.
                setLightCurtain(this._selectedLightCurtainIndex);
            }
        }

        /// <summary>
        /// Checks if the current configuration for Blanking/Muting is done with a finite number of zones (i.e., "Partial" muting).
        /// </summary>
        public bool CanEditProtectedArea
        {
            get
            {
                if (_editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) is SG4ELightCurtainModel.SG4EConfigurationACMMuting)
                {
                    SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;

                    // Total muting, where PartialMuting is false, leaves nothing to edit, and
                    // partial muting also needs at least one zone. Blanking likewise needs a
                    // reduced resolution of 0 and at least one zone. For example, a reduced
                    // resolution of 2 disables editing whatever zones are allocated.
                    if (!confMut.PartialMuting)
                    {
                        return false;
                    }

                    if (confMut.getAllocatedMutingZonesArray().Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (_editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) is SG4ELightCurtainModel.SG4EConfigurationACMBlanking)
                {
                    SG4ELightCurtainModel.SG4EConfigurationACMBlanking confBla = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;

                    if (confBla.ReducedResolution == 0)
                    {
                        if (confBla.getAllocatedBlankingZoneList().Count > 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Property that checks if the text box for the T12 Muting (seconds) is enabled (this is the case when the mute selection with Multiplier is set).
        /// </summary>
        public bool T12MultiplierEnabled
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // Enabled only for the L direction. TMutingDelayMsEnabled can be true only for the
                // T direction, so at most one of the two controls is enabled at a time.
                return confMut.getMutingSelectionTL().Equals(SG4ELightCurtainModel.SG4EConfigurationACMMuting.MutingSelectionTL.L);
            }
        }

        /// <summary>
        /// Property that checks if the text box for the T_Muting Delay (ms) is enabled (this is the case when the mute selection with fixed time is set).
        /// </summary>
        public bool TMutingDelayMsEnabled
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                if (FirmwareVersion != null && FirmwareVersion.OlderThan(new SoftwareVersion(6, 0, 8, 0)))
                {
                    return false;
                }
                else
                {
                    return confMut.getMutingSelectionTL().Equals(SG4ELightCurtainModel.SG4EConfigurationACMMuting.MutingSelectionTL.T);
                }
            }
        }

        /// <summary>
        /// Property related to "OSSD" selection (OSSD -> 0 : PNP; OSSD -> 1 : NPN).
        /// </summary>
        public int OSSDsSelection
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (confCom == null)
                {
                    throw new NotImplementedException();
                }

                // The combo index is the enum's integer value, and the setter casts the index back
                // to the enum in the same way.
                return (int)confCom.getPnpNpnSelection();
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (confCom == null)
                {
                    throw new NotImplementedException();
                }

                // Only the first device is written. The getters, the markers and the middle panel
                // variant all read that same device.
                confCom.setPnpNpnSelection((SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection)value);

                // EDM follows the output type: NPN forces DISABLED and PNP forces ENABLED.
                // Switching from NPN back to PNP therefore re-enables EDM even if it had been
                // disabled before the switch.
                if (confCom.getPnpNpnSelection() == SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.NPN)
                {
                    confCom.setEDMEnable(SG4ELightCurtainModel.SG4EConfigurationACMCommon.EDMEnable.DISABLED);
                }

                if (confCom.getPnpNpnSelection() == SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.PNP)
                {
                    confCom.setEDMEnable(SG4ELightCurtainModel.SG4EConfigurationACMCommon.EDMEnable.ENABLED);
                }

                // The middle panel is rebuilt before the notifications, so an open OSSD or EDM
                // expander shows the variant that matches the new output type and EDM state.
                setMiddlePanelContent();
                updateCommonFunctions();
            }
        }

        /// <summary>
        /// Property related to "EDMSelection" (EDMSelection -> 0 : Disabled; EDMSelection -> 1 : Enabled).
        /// </summary>
        public int EDMSelection
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (confCom == null)
                {
                    throw new NotImplementedException();
                }

                return (int)confCom.getEDMEnable();
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (confCom == null)
                {
                    throw new NotImplementedException();
                }

                // Writes only the first device and leaves the output type alone. The EDM control
                // itself is enabled only for PNP, through EDMEnabled.
                confCom.setEDMEnable((SG4ELightCurtainModel.SG4EConfigurationACMCommon.EDMEnable)value);

                setMiddlePanelContent();
                updateCommonFunctions();
            }
        }

        /// <summary>
        /// Property related to "Reduction range" (ReductionRangeSelection -> 0 : LONG; ReductionRangeSelection -> 1 : SHORT).
        /// </summary>
        public int ReductionRangeSelection
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (confCom == null)
                {
                    throw new NotImplementedException();
                }

                return (int)confCom.getReductionRange();
            }
            set
            {
                // Unlike the OSSD, EDM and restart setters, this writes the reduction range to
                // every device of the cascade. A device that is not ACMCommon throws partway
                // through, after the devices before it have already been changed.
                for (int i = 0; i < _editableReport.Configurations.Count; i++)
                {
                    SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.ElementAt(i) as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                    if (confCom == null)
                    {
                        throw new NotImplementedException();
                    }

                    confCom.setReductionRange((SG4ELightCurtainModel.SG4EConfigurationACMCommon.ReductionRange)value);
                }

                setMiddlePanelContent();
                updateCommonFunctions();
            }
        }

        /// <summary>
        /// Property related to "Coding".
        /// </summary>
        public int CodingSelection
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (confCom == null)
                {
                    throw new NotImplementedException();
                }

                return (int)confCom.getCoding();
            }
            set
            {
                // Coding is written to every device in the same way as the reduction range, and
                // the same partway throw applies to a device that is not ACMCommon.
                for (int i = 0; i < _editableReport.Configurations.Count; i++)
                {
                    SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.ElementAt(i) as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                    if (confCom == null)
                    {
                        throw new NotImplementedException();
                    }

                    confCom.setCoding((SG4ELightCurtainModel.SG4EConfigurationACMCommon.Coding)value);
                }

                setMiddlePanelContent();
                updateCommonFunctions();
            }
        }

        /// <summary>
        /// Property related to "Restart".
        /// </summary>
        public int RestartSelection
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (confCom == null)
                {
                    throw new NotImplementedException();
                }

                return (int)confCom.getRestartMode();
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMCommon confCom = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMCommon;
                if (confCom == null)
                {
                    throw new NotImplementedException();
                }

                // Only the first device's restart mode changes, and the restart getters and middle
                // panels read that device.
                confCom.setRestartMode((SG4ELightCurtainModel.SG4EConfigurationACMCommon.RestartMode)value);

                setMiddlePanelContent();
                updateCommonFunctions();

                // The mode-specific refresh comes next. Muting devices also refresh the override
                // restart controls, which depend on MANUAL restart. Blanking devices refresh only
                // their restart marker, and any other configuration throws after the common
                // refresh has run.
                if (confCom is SG4ELightCurtainModel.SG4EConfigurationACMMuting)
                {
                    updateMutingFunctions();
                }
                else if (confCom is SG4ELightCurtainModel.SG4EConfigurationACMBlanking)
                {
                    updateBlankingFunctions();
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Property derived from Restart configuration.
        /// </summary>
        public int OverrideRestartSelection
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                return (int)confMut.getOverrideRestartMode();
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // The restart middle panel in muting mode depends on both restart and override
                // restart, so it is rebuilt here as well.
                confMut.setOverrideRestartMode((SG4ELightCurtainModel.SG4EConfigurationACMMuting.OverrideRestartMode)value);

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        /// <summary>
        /// Property related to the "Muting Filter" function.
        /// </summary>
        public int MutingFilterSelection
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                return (int)confMut.MutingFilter;
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // The combo index is cast straight to MutingFilterOffOn. setMiddlePanelContent
                // then shows the Disabled panel for OFF and the Enabled panel for any other value.
                confMut.MutingFilter = (SG4ELightCurtainModel.SG4EConfigurationACMMuting.MutingFilterOffOn)value;

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        /// <summary>
        /// Property related to the "Muting Direction" function.
        /// </summary>
        public int MutingDirectionSelection
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                return (int)confMut.getMutingSelectionTL();
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // Changing the direction flips which of T12MultiplierEnabled and
                // TMutingDelayMsEnabled is true. Both names are among those updateMutingFunctions
                // raises.
                confMut.setMutingSelectionTL((SG4ELightCurtainModel.SG4EConfigurationACMMuting.MutingSelectionTL)value);

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        /// <summary>
        /// Property related to the "Override mode" function.
        /// </summary>
        public int OverrideModeSelection
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                return (int)confMut.getOverrideImpulsiveMantained();
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // This one edge/level value chooses the middle panel for both the override mode
                // expander and the override timeout expander.
                confMut.setOverrideImpulsiveMantained((SG4ELightCurtainModel.SG4EConfigurationACMMuting.OverrideImpulsiveMantained)value);

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        /// <summary>
        /// Property related to the infinite/finite "Muting Timeout".
        /// </summary>
        public bool IsMutingTimeoutInfinite
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // Any timeout object that is not the finite type counts as infinite.
                if (confMut.getMutingTimeout() is SG4ELightCurtainModel.SG4EMutingTimeoutValueFinite)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                if (value == true)
                {
                    confMut.setMutingTimeout(new SG4ELightCurtainModel.SG4EMutingTimeoutValueInfinite());
                }
                else
                {
                    // Switching to finite installs a timeout made by the parameterless
                    // constructor. MutingTimeoutValueBinding then shows whatever minutes that
                    // constructor sets.
                    confMut.setMutingTimeout(new SG4ELightCurtainModel.SG4EMutingTimeoutValueFinite());
                }

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        /// <summary>
        /// Limits for the finite timeout control: steps of 1 between 10 and 1080, in the unit of
        /// TimeoutMinutes.
        /// </summary>
        public int MutingTimeoutValueIncrementBinding
        {
            get
            {
                return 1;
            }
        }

        public int MutingTimeoutValueMinBinding
        {
            get
            {
                return 10;
            }
        }

        public int MutingTimeoutValueMaxBinding
        {
            get
            {
                return 1080;
            }
        }

        /// <summary>
        /// Property that rapresents the finite "timeout" for muting.
        /// </summary>
        public int MutingTimeoutValueBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // An infinite timeout reads as 0, which lies below the control's minimum of 10.
                if (confMut.getMutingTimeout() is SG4ELightCurtainModel.SG4EMutingTimeoutValueInfinite)
                {
                    return 0;
                }
                else
                {
                    SG4ELightCurtainModel.SG4EMutingTimeoutValueFinite timeout = confMut.getMutingTimeout() as SG4ELightCurtainModel.SG4EMutingTimeoutValueFinite;
                    return timeout.TimeoutMinutes;
                }
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // Every edit replaces the timeout with a new finite object. In an unchecked
                // context the cast to ushort keeps the low 16 bits, so any value inside 10..1080
                // passes unchanged.
                confMut.setMutingTimeout(new SG4ELightCurtainModel.SG4EMutingTimeoutValueFinite((ushort)value));

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        /// <summary>
        /// GUI T12 Multiplier value (1-16) [s].
        /// </summary>
        public int T12Multiplier
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }
                return confMut.T12Multiplier;
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // The value is stored as it comes. The range offered to the control is
                // T12MultiplierMin..T12MultiplierMax, both taken from the muting configuration
                // class.
                confMut.T12Multiplier = value;

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        public int T12MultiplierMax
        {
            get
            {
                return SG4ELightCurtainModel.SG4EConfigurationACMMuting.T12_MULTIPLIER_MAX;
            }
        }

        public int T12MultiplierMin
        {
            get
            {
                return SG4ELightCurtainModel.SG4EConfigurationACMMuting.T12_MULTIPLIER_MIN;
            }
        }

        public int T12MultiplierIncrement
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// GUI TMutingDelayMs selection (0-1000, step 100).
        /// </summary>
        public int TMutingDelayMs
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }
                return confMut.TMutingDelay;
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // Storing a delay above 0 also shows MutingDirectionAlertLabelVisibility, which
                // updateMutingFunctions raises. For example, 300 shows it and 0 hides it.
                confMut.TMutingDelay = value;

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        public int TMutingDelayMsMax
        {
            get
            {
                return SG4ELightCurtainModel.SG4EConfigurationACMMuting.TMUTING_DELAY_MS_MAX;
            }
        }

        public int TMutingDelayMsMin
        {
            get
            {
                return SG4ELightCurtainModel.SG4EConfigurationACMMuting.TMUTING_DELAY_MS_MIN;
            }
        }

        public int TMutingDelayMsIncrement
        {
            get
            {
                return SG4ELightCurtainModel.SG4EConfigurationACMMuting.TMUTING_DELAY_MS_INCREMENT;
            }
        }

        /// <summary>
        /// GUI T12 selection (binding to 1 to 16).
        /// </summary>
        public int T12
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                return confMut.T12MaxSeconds;
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // Edits T12MaxSeconds, one of the four values IsMutingDirectionSelectionChanged
                // compares.
                confMut.T12MaxSeconds = value;

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        public int T12Max
        {
            get
            {
                return SG4ELightCurtainModel.SG4EConfigurationACMMuting.T12_MAX_SEC_MAX;
            }
        }

        public int T12Min
        {
            get
            {
                return SG4ELightCurtainModel.SG4EConfigurationACMMuting.T12_MAX_SEC_MIN;
            }
        }

        public int T12Increment
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Override Timeout selection binding to max number of minutes
        /// </summary>
        public int OverrideTimeout
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                return confMut.OverrideTimeoutMinutes;
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting confMut = _editableReport.Configurations.First() as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (confMut == null)
                {
                    throw new NotImplementedException();
                }

                // Stored as OverrideTimeoutMinutes, the value IsOverrideTimeoutSelectionChanged
                // compares.
                confMut.OverrideTimeoutMinutes = value;

                setMiddlePanelContent();
                updateCommonFunctions();
                updateMutingFunctions();
            }
        }

        public int OverrideTimeoutMax
        {
            get
            {
                return SG4ELightCurtainModel.SG4EConfigurationACMMuting.OVERRIDE_TIMEOUT_MINUTES_MAX;
            }
        }

        public int OverrideTimeoutMin
        {
            get
            {
                return SG4ELightCurtainModel.SG4EConfigurationACMMuting.OVERRIDE_TIMEOUT_MINUTES_MIN;
            }
        }

        public int OverrideTimeoutIncrement
        {
            get
            {
                return 1;
            }
        }

        public bool IsPartialMuting
        {
            get
            {
                // Unlike the function settings, partial muting is read from and written to the
                // device at _selectedLightCurtainIndex, so each device of the cascade keeps its
                // own flag.
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                return currentConf.PartialMuting;
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                currentConf.PartialMuting = value;

                // Turning partial muting off, or having no zones, leaves no zone selected (-1).
                // Otherwise the first zone is selected. For example, turning it on for a device
                // with three zones selects zone 0.
                if (value == false || currentConf.getAllocatedMutingZonesArray().Count < 1)
                {
                    updateZoneIndex(-1);
                }
                else
                {
                    updateZoneIndex(0);
                }

                // The middle panel hears of the new selection first. The closing
                // updateProtectedAreaMuting then refreshes the panel values once more, after the
                // refresh that updateZoneIndex already raised.
                OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));

                updateProtectedAreaMuting();
            }
        }

        /// <summary>
        /// Logical dimension of the selected muting zone on the selected device, or 0 when no zone
        /// is selected.
        /// </summary>
        public int MutingDimensionValueBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);
                return selected.LogicalDimension;
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);
                selected.LogicalDimension = value;
                // After the zone object is edited, the zone list is handed back to
                // setAllocatedMutingZones, so the configuration's own setter runs on every edit.
                currentConf.setAllocatedMutingZones(currentConf.getAllocatedMutingZonesArray());

                // No PropertyChanged is raised here. The middle panel hears of the edit through
                // ProtectedAreaZoneEdited. If it answers through its own event,
                // editedZonesFromView reselects the zone and the values are refreshed there.
                OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));
            }
        }

        /// <summary>
        /// The limits are read from the selected zone itself, so they follow the selection and read
        /// 0 when none is selected.
        /// </summary>
        public int MutingDimensionValueMaxBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);
                return selected.LogicalDimensionMaximum;
            }
        }

        public int MutingDimensionValueMinBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);
                return selected.LogicalDimensionMinimum;
            }
        }

        public int MutingDimensionValueIncrementBinding
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Millimetre form of the logical dimension. A throwaway SG4ELightCurtain is built from the
        /// model ID, the cascade position of the selected device and that of the last device (Count
        /// - 1), given the configuration, and asked for the size. Math.Round rounds halves to even,
        /// so 12.5 shows as 12 and 13.5 as 14.
        /// </summary>
        public double MutingDimensionValueBindingMM
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);
                SG4ELightCurtain sg4e = new SG4ELightCurtain(currentConf.getSG4EModelID(), SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex), SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                sg4e.setConfiguration(currentConf);
                return Math.Round(sg4e.getProtectedAreaZoneDimension_MM(selected));
            }
            // Any value the view writes is ignored, because the millimetre figure only follows the
            // logical value.
            set
            {

            }
        }

        /// <summary>
        /// Logical position of the selected zone, edited like the dimension: change the zone
        /// object, hand the list back to the configuration, then tell the middle panel.
        /// </summary>
        public int MutingPositionValueBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);

                return selected.LogicalPosition;

            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);
                selected.LogicalPosition = value;
                currentConf.setAllocatedMutingZones(currentConf.getAllocatedMutingZonesArray());

                OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));
            }
        }

        /// <summary>
        /// Position limits come from the selected zone, like the dimension limits, and read 0
        /// without a selection.
        /// </summary>
        public int MutingPositionValueMaxBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);

                return selected.LogicalPositionMaximum;
            }
        }

        public int MutingPositionValueMinBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);

                return selected.LogicalPositionMinimum;
            }
        }

        public int MutingPositionValueIncrementBinding
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Position in millimetres, computed like MutingDimensionValueBindingMM but through
        /// getProtectedAreaZonePosition_MM. Writes are ignored.
        /// </summary>
        public double MutingPositionValueBindingMM
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                MutingZone selected = currentConf.getAllocatedMutingZonesArray().ElementAt(SelectedZoneIndex);
                SG4ELightCurtain sg4e = new SG4ELightCurtain(currentConf.getSG4EModelID(), SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex), SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                sg4e.setConfiguration(currentConf);
                return Math.Round(sg4e.getProtectedAreaZonePosition_MM(selected));
            }
            set
            {

            }
        }

        /// <summary>
        /// Reduced resolution of the selected blanking device. Editing zones and teach-in are both
        /// possible only while it is 0.
        /// </summary>
        public int ReducedResolutionValueBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                return currentConf.ReducedResolution;
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                // Convert.ToUInt16 throws OverflowException for values below 0 or above 65535,
                // before anything is stored.
                currentConf.ReducedResolution = System.Convert.ToUInt16(value);

                // Any reduced resolution above 0 deselects the zone (-1), and so does an empty
                // zone list. A value of 0 with zones selects zone 0. For example, 3 gives -1,
                // after which CanEditProtectedArea and CanTeach both read false.
                if (value > 0 || currentConf.getAllocatedBlankingZoneList().Count < 1)
                {
                    updateZoneIndex(-1);
                }
                else
                {
                    updateZoneIndex(0);
                }

                // Here the values are refreshed before the middle panel is told, which is the
                // reverse of the order in the IsPartialMuting setter.
                updateProtectedAreaBlanking();

                OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));
            }
        }

        /// <summary>
        /// Millimetre form of the reduced resolution, taken from a throwaway SG4ELightCurtain for
        /// the selected device and rounded half to even. Writes are ignored.
        /// </summary>
        public double ReducedResolutionValueBindingMM
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                SG4ELightCurtain sg4e = new SG4ELightCurtain(currentConf.getSG4EModelID(), SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex), SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                sg4e.setConfiguration(currentConf);
                return Math.Round(sg4e.getReducedResolution_MM());
            }
            set
            {

            }
        }

        /// <summary>
        /// The upper limit depends on the device's model ID. The lower limit is a fixed 0 and the
        /// step a fixed 1.
        /// </summary>
        public int ReducedResolutionValueMaxBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                return currentConf.getAllowedMaxReducedResolution(currentConf.getSG4EModelID());
            }
        }

        public int ReducedResolutionValueMinBinding
        {
            get
            {
                return 0;
            }
        }

        public int ReducedResolutionValueIncrementBinding
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Combo index into BlankingTypeSelectionList: 0 is the zone as allocated now, k &gt; 0 is
        /// the alternative at k - 1 of the available list for the selected zone, and -1 means no
        /// entry.
        /// </summary>
        public int BlankingTypeSelectionBinding
        {
            get
            {
                return _blankingTypeSelectionBinding;
            }
            set
            {
                _blankingTypeSelectionBinding = value;

                // The change is raised before the guard, so the combo follows the value even while
                // updateZoneIndex is rebuilding the list.
                RaisePropertyChanged("BlankingTypeSelectionBinding");

                // While updateZoneIndex runs, the assignment comes from updateBlankingTypeList
                // resetting the combo, and it must not replace the zone.
                if (isUpdatingList)
                {
                    return;
                }

                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                // Worked case: available alternatives [A, B] give combo entries [current, A, B].
                // Choosing entry 2 takes ElementAt(1), which is B, and puts it at
                // SelectedZoneIndex in place of the allocated zone.
                BlankingZoneBase selected = currentConf.getAvailableBlankingZoneInAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex).ElementAt(_blankingTypeSelectionBinding - 1);
                List<BlankingZoneBase> allocatedZones = currentConf.getAllocatedBlankingZoneList();
                allocatedZones.RemoveAt(SelectedZoneIndex);
                allocatedZones.Insert(SelectedZoneIndex, selected);
                // The edited list goes back through setAllocatedBlankingZoneList. The combo list
                // itself is rebuilt only when a zone is selected again through updateZoneIndex.
                currentConf.setAllocatedBlankingZoneList(allocatedZones);

                OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));
            }
        }

        /// <summary>
        /// Replaced as a whole by updateBlankingTypeList. The setter raises the change so the combo
        /// picks up the new entries before its index is reset.
        /// </summary>
        public List<TextBlock> BlankingTypeSelectionList
        {
            get
            {
                return _blankingTypeSelectionList;
            }
            set
            {
                _blankingTypeSelectionList = value;
                RaisePropertyChanged("BlankingTypeSelectionList");
            }
        }

        /// <summary>
        /// Logical dimension of the selected blanking zone. It is edited in the same way as the
        /// muting zones: change the zone object, give the list back to
        /// setAllocatedBlankingZoneList, then raise ProtectedAreaZoneEdited.
        /// </summary>
        public int BlankingDimensionValueBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                return selected.LogicalDimension;
            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                selected.LogicalDimension = value;
                currentConf.setAllocatedBlankingZoneList(currentConf.getAllocatedBlankingZoneList());

                OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));
            }
        }

        /// <summary>
        /// The limits are read from the selected zone, so they follow the selection and read 0
        /// without one.
        /// </summary>
        public int BlankingDimensionValueMaxBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                return selected.LogicalDimensionMaximum;
            }
        }

        public int BlankingDimensionValueMinBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                return selected.LogicalDimensionMinimum;
            }
        }

        public int BlankingDimensionValueIncrementBinding
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Dimension in millimetres from a throwaway SG4ELightCurtain for the selected device,
        /// rounded half to even. Writes are ignored.
        /// </summary>
        public double BlankingDimensionValueBindingMM
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                SG4ELightCurtain sg4e = new SG4ELightCurtain(currentConf.getSG4EModelID(), SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex), SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                sg4e.setConfiguration(currentConf);
                return Math.Round(sg4e.getProtectedAreaZoneDimension_MM(selected));
            }
            set
            {

            }
        }

        /// <summary>
        /// Dimension tolerance of the selected zone, stored on the zone object and handed back to
        /// the configuration like the dimension.
        /// </summary>
        public int BlankingDimensionToleranceValueBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                return selected.LogicalDimensionTolerance;

            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                selected.LogicalDimensionTolerance = value;
                currentConf.setAllocatedBlankingZoneList(currentConf.getAllocatedBlankingZoneList());

                OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));
            }
        }

        /// <summary>
        /// Tolerance limits are also read from the selected zone and read 0 when no zone is
        /// selected.
        /// </summary>
        public int BlankingDimensionToleranceValueMaxBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                return selected.LogicalDimensionToleranceMaximum;

            }
        }

        public int BlankingDimensionToleranceValueMinBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                return selected.LogicalDimensionToleranceMinimum;

            }
        }

        public int BlankingDimensionToleranceValueIncrementBinding
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Tolerance in millimetres through getProtectedAreaZoneDimensionTolerance_MM on a
        /// throwaway light curtain. Writes are ignored.
        /// </summary>
        public double BlankingDimensionToleranceValueBindingMM
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                SG4ELightCurtain sg4e = new SG4ELightCurtain(currentConf.getSG4EModelID(), SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex), SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                sg4e.setConfiguration(currentConf);
                return Math.Round(sg4e.getProtectedAreaZoneDimensionTolerance_MM(selected));

            }
            set
            {

            }
        }

        /// <summary>
        /// Logical position of the selected blanking zone. The setter follows the same pattern as
        /// the dimension setter.
        /// </summary>
        public int BlankingPositionValueBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                return selected.LogicalPosition;

            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                selected.LogicalPosition = value;
                currentConf.setAllocatedBlankingZoneList(currentConf.getAllocatedBlankingZoneList());

                OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));
            }
        }

        /// <summary>
        /// Position limits come from the selected zone and read 0 without one.
        /// </summary>
        public int BlankingPositionValueMaxBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                return selected.LogicalPositionMaximum;

            }
        }

        public int BlankingPositionValueMinBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                return selected.LogicalPositionMinimum;

            }
        }

        public int BlankingPositionValueIncrementBinding
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Position in millimetres through getProtectedAreaZonePosition_MM on a throwaway light
        /// curtain, rounded half to even.
        /// </summary>
        public double BlankingPositionValueBindingMM
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                SG4ELightCurtain sg4e = new SG4ELightCurtain(currentConf.getSG4EModelID(), SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex), SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                sg4e.setConfiguration(currentConf);

                return Math.Round(sg4e.getProtectedAreaZonePosition_MM(selected));
            }
            set
            {

            }
        }

        /// <summary>
        /// Position tolerance, stored on the selected zone and handed back to the configuration on
        /// each edit.
        /// </summary>
        public int BlankingPositionToleranceValueBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                return selected.LogicalPositionTolerance;

            }
            set
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                selected.LogicalPositionTolerance = value;
                currentConf.setAllocatedBlankingZoneList(currentConf.getAllocatedBlankingZoneList());

                OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));
            }
        }

        /// <summary>
        /// Position tolerance limits, read from the selected zone, with 0 when none is selected.
        /// </summary>
        public int BlankingPositionToleranceValueMaxBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                return selected.LogicalPositionToleranceMaximum;

            }
        }

        public int BlankingPositionToleranceValueMinBinding
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);

                return selected.LogicalPositionToleranceMinimum;

            }
        }

        public int BlankingPositionToleranceValueIncrementBinding
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Position tolerance in millimetres. Any value the view writes is ignored.
        /// </summary>
        public double BlankingPositionToleranceValueBindingMM
        {
            get
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf == null)
                {
                    throw new NotImplementedException();
                }

                if (SelectedZoneIndex == -1)
                {
                    return 0;
                }

                BlankingZoneBase selected = currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                SG4ELightCurtain sg4e = new SG4ELightCurtain(currentConf.getSG4EModelID(), SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex), SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                sg4e.setConfiguration(currentConf);

                return Math.Round(sg4e.getProtectedAreaZonePositionTolerance_MM(selected));
            }
            set
            {

            }
        }

        /// <summary>
        /// Builds a throwaway SG4ELightCurtain for the selected device and its cascade position. It
        /// returns YellowGreen for FINGER or HAND effective protection and Red for any other class,
        /// such as BODY.
        /// </summary>
        public Brush ProtectedAreaInformationBrush
        {
            get
            {
                SafetyDeviceConfiguration currentConfig = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex);
                // ElementAt returns the stored element, so null here means the report holds a null
                // entry. An index beyond the list makes ElementAt throw before this test is
                // reached.
                if (currentConfig == null)
                {
                    throw new NotImplementedException();
                }
                SG4ELightCurtain lc = new SG4ELightCurtain(currentConfig.getModelID() as SG4EModelID,
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex),
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                lc.setConfiguration(currentConfig as SG4EConfiguration);
                if (lc.getEffectiveProtectionClass() == LightCurtain.ProtectionClass.FINGER || lc.getEffectiveProtectionClass() == LightCurtain.ProtectionClass.HAND)
                {
                    return Brushes.YellowGreen;
                }
                else
                {
                    return Brushes.Red;
                }
            }
        }

        /// <summary>
        /// Mechanical resolution as text, rounded half to even. For example, 14.2 mm becomes "14
        /// [mm]".
        /// </summary>
        public String MechanicalResolution
        {
            get
            {
                SafetyDeviceConfiguration currentConfig = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex);
                if (currentConfig == null)
                {
                    throw new NotImplementedException();
                }
                SG4ELightCurtain lc = new SG4ELightCurtain(currentConfig.getModelID() as SG4EModelID, 
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex), 
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                lc.setConfiguration(currentConfig as SG4EConfiguration);
                return Math.Round(lc.getMechanicalResolution_MM()) + " [mm]";
            }
        }

        /// <summary>
        /// Effective resolution as text, computed after the current configuration has been given to
        /// the throwaway light curtain, so it changes with settings such as the reduced resolution.
        /// </summary>
        public String EffectiveResolution
        {
            get
            {
                SafetyDeviceConfiguration currentConfig = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex);
                if (currentConfig == null)
                {
                    throw new NotImplementedException();
                }
                SG4ELightCurtain lc = new SG4ELightCurtain(currentConfig.getModelID() as SG4EModelID,
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex),
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                lc.setConfiguration(currentConfig as SG4EConfiguration);
                return Math.Round(lc.getEffectiveResolution_MM()) + " [mm]";
            }
        }

        /// <summary>
        /// Largest object size that can go undetected, from
        /// getNotInterceptableObjectMaximumDimension_MM, in the same rounded text form.
        /// </summary>
        public String MaximumNonDetectableObject
        {
            get
            {
                SafetyDeviceConfiguration currentConfig = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex);
                if (currentConfig == null)
                {
                    throw new NotImplementedException();
                }
                SG4ELightCurtain lc = new SG4ELightCurtain(currentConfig.getModelID() as SG4EModelID,
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex),
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                lc.setConfiguration(currentConfig as SG4EConfiguration);
                return (Math.Round(lc.getNotInterceptableObjectMaximumDimension_MM())) + " [mm]";
            }
        }

        /// <summary>
        /// Builds a new Label on every read, with localized content bound through getLabel and the
        /// JobResolutionLabel style from the application resources. A protection class other than
        /// FINGER, HAND or BODY throws.
        /// </summary>
        public Label EffectiveSafetyProtectionClass
        {
            get
            {
                SafetyDeviceConfiguration currentConfig = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex);
                if (currentConfig == null)
                {
                    throw new NotImplementedException();
                }
                SG4ELightCurtain lc = new SG4ELightCurtain(currentConfig.getModelID() as SG4EModelID,
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_selectedLightCurtainIndex),
                                                           SG4ESafetySystem.getCascadePositionFromIndex(_editableReport.Configurations.Count - 1));
                lc.setConfiguration(currentConfig as SG4EConfiguration);

                Label ret = null;
                switch (lc.getEffectiveProtectionClass())
                {
                    case LightCurtain.ProtectionClass.FINGER:
                        ret = getLabel("SG4E.Configuration.ProtectedArea.LabelEffectiveSafetyProtectionClass.FINGER", "Content");
                        break;
                    case LightCurtain.ProtectionClass.HAND:
                        ret = getLabel("SG4E.Configuration.ProtectedArea.LabelEffectiveSafetyProtectionClass.HAND", "Content");
                        break;
                    case LightCurtain.ProtectionClass.BODY:
                        ret = getLabel("SG4E.Configuration.ProtectedArea.LabelEffectiveSafetyProtectionClass.BODY", "Content");
                        break;
                    default:
                        throw new NotImplementedException();
                }
                ret.Style = Application.Current.Resources["JobResolutionLabel"] as Style;
                return ret;
            }
        }

        /// <summary>
        /// Teach-in needs a live connection to a cascade (not a cloner). Beyond that it needs partial muting, or blanking with
        /// no reduced resolution.
        /// </summary>
        public bool CanTeach
        {
            get
            {
                // The connection state comes from the communication manager singleton, so it can
                // change without any property here changing. The view sees the new value only when
                // a protected-area update raises CanTeach.
                if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.IsConnected
                    && !SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
                {
                    if (_editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) is SG4ELightCurtainModel.SG4EConfigurationACMMuting)
                    {
                        SG4ELightCurtainModel.SG4EConfigurationACMMuting mutingConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;

                        return mutingConf.PartialMuting;
                    }
                    else if (_editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) is SG4ELightCurtainModel.SG4EConfigurationACMBlanking)
                    {
                        SG4ELightCurtainModel.SG4EConfigurationACMBlanking blankConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;

                        if (blankConf.ReducedResolution == 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    throw new NotImplementedException();
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Handler of the TeachInButton on both protected-area panels, attached in
        /// getCurrentExpandersFunctionsPanels. It runs teach-in on the selected device and, on
        /// success, replaces that device's zone list with the taught zones. Each failure path shows
        /// a localized message and leaves without changing the zone selection.
        /// </summary>
        protected void buttonTeachIn_Click(object sender, RoutedEventArgs e)
        {
            TeachInResult tir = null;

            // The command result decides between the success path and the logging path. tir is
            // read only when the result is SUCCESSFUL.
            if (SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.DriverCommands.executeSafetySystemTeachIn(out tir, this._selectedLightCurtainIndex) == SafetyManagers.DeviceManager.Driver.CommandResult.SUCCESSFUL)
            {
                // The error results are tested before the zones are read. Each ends the handler
                // after its message.
                if (tir is SG4ELightCurtainModel.SG4ETeachInErrorNoSync)
                {
                    string message = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInErrorNoSync", "Content");
                    string title = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInErrorNoSync.Title", "Content");
                    System.Windows.MessageBox.Show(message, title);
                    return;
                }

                if (tir is SG4ELightCurtainModel.SG4ETeachInErrorZonesNumber)
                {
                    string message = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInErrorTooManyObjects", "Content");
                    string title = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInErrorTooManyObjects.Title", "Content");
                    System.Windows.MessageBox.Show(message, title);
                    return;
                }

                SafetyDeviceConfiguration currentConfig = this._editableReport.Configurations.ElementAt(this._selectedLightCurtainIndex);
                if (currentConfig is SG4ELightCurtainModel.SG4EConfigurationACMMuting)
                {
                    List<MutingZone> list = new List<MutingZone>();

                    // Each taught zone becomes a MutingZone with the taught size and position, in
                    // the order the result lists them.
                    foreach (SG4ELightCurtainModel.SG4ETeachedZone z in (tir as SG4ELightCurtainModel.SG4ETeachInResultMutingBlanking).Zones)
                    {
                        list.Add(new MutingZone(z.Size, z.Position));
                    }

                    // If the configuration rejects the zone list by throwing, the full exception
                    // is logged and the user sees a message. The handler then returns with the
                    // zone index as it was.
                    try
                    {
                        (currentConfig as SG4ELightCurtainModel.SG4EConfigurationACMMuting).setAllocatedMutingZones(list);
                    }
                    catch (Exception ex)
                    {
                        SafetyManagers.LogManager.Instance.persistentAndVolatileLog("Teach-in zones are not consistent: " + ex.ToString());

                        string message = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInErrorNoConsistency", "Content");
                        string title = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInErrorNoConsistency.Title", "Content");
                        System.Windows.MessageBox.Show(message, title);
                        return;
                    }

                    // The first taught zone is selected, or none when teach-in found no zones.
                    if ((currentConfig as SG4ELightCurtainModel.SG4EConfigurationACMMuting).getAllocatedMutingZonesArray().Count > 0)
                    {
                        this.updateZoneIndex(0);
                    }
                    else
                    {
                        this.updateZoneIndex(-1);
                    }
                }
                else if (currentConfig is SG4ELightCurtainModel.SG4EConfigurationACMBlanking)
                {
                    List<BlankingZoneBase> list = new List<BlankingZoneBase>();

                    foreach (SG4ELightCurtainModel.SG4ETeachedZone z in (tir as SG4ELightCurtainModel.SG4ETeachInResultMutingBlanking).Zones)
                    {
                        // In blanking mode, taught zones always become fixed blanking zones for
                        // the device's model ID. The type combo then offers the alternatives for
                        // each zone once it is selected.
                        list.Add(new SG4ELightCurtainModel.SG4EFixedBlankingZone((currentConfig as SG4ELightCurtainModel.SG4EConfiguration).getSG4EModelID(), z.Size, z.Position));
                    }

                    try
                    {
                        (currentConfig as SG4ELightCurtainModel.SG4EConfigurationACMBlanking).setAllocatedBlankingZoneList(list);
                    }
                    catch (Exception ex)
                    {
                        SafetyManagers.LogManager.Instance.persistentAndVolatileLog("Teach-in zones are not consistent: " + ex.ToString());

                        string message = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInErrorNoConsistency", "Content");
                        string title = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInErrorNoConsistency.Title", "Content");
                        System.Windows.MessageBox.Show(message, title);
                        return;
                    }

                    if ((currentConfig as SG4ELightCurtainModel.SG4EConfigurationACMBlanking).getAllocatedBlankingZoneList().Count > 0)
                    {
                        this.updateZoneIndex(0);
                    }
                    else
                    {
                        this.updateZoneIndex(-1);
                    }
                }
                else
                {
                    throw new NotImplementedException();
                }

                // The middle panel is told last, once the zone index fits the new list.
                this.OnProtectedAreaChanged(new ProtectedAreaEditZoneEventArgs(SelectedZoneIndex));
            }
            else
            {
                // When the command fails, the last exception held by the communication manager is
                // logged before the localized message is shown.
                SafetyManagers.LogManager.Instance.persistentAndVolatileLog(SafetyManagers.CommunicationManager.CSafetyCommunicationManager.Instance.LastDriveException.ToString());

                string message = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInCommandFailed", "Content");
                string title = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.TeachInCommandFailed.Title", "Content");
                System.Windows.MessageBox.Show(message, title);
            }
        }

        /// <summary>
        /// Subscribed to the middle panel's ProtectedAreaZoneEdited by setMiddlePanelContent. It
        /// takes over the reported zone index through updateZoneIndex, which refreshes the values
        /// here without writing back a blanking type.
        /// </summary>
        protected void editedZonesFromView(object source, ProtectedAreaEditZoneEventArgs e)
        {
            updateZoneIndex(e.ZoneIndex);
        }
        #endregion // FING BINDING properties

        #region Methods for the GUI

        /// <summary>
        /// Chooses what the step's middle panel shows from the type of functionPanel and the
        /// current values of the selected device, and writes it to MiddlePanelContainerContent of
        /// the owning view model. It runs after every setting edit, when an expander opens and when
        /// a device is selected.
        /// </summary>
        protected void setMiddlePanelContent()
        {
            // Any existing protected-area middle panel is unhooked first, in both directions.
            // Without this, each call would leave the old view model subscribed to
            // ProtectedAreaZoneEdited, still receiving zone edits and still feeding zone indexes
            // back.
            if (_viewModel.MiddlePanelContainerContent != null && _viewModel.MiddlePanelContainerContent.DataContext is SG4EConfigurationStep1ProtectedAreaMiddlePanelViewModel)
            {
                SG4EConfigurationStep1ProtectedAreaMiddlePanelViewModel currentVM = _viewModel.MiddlePanelContainerContent.DataContext as SG4EConfigurationStep1ProtectedAreaMiddlePanelViewModel;
                currentVM.ProtectedAreaZoneEdited -= this.editedZonesFromView;
                this.ProtectedAreaZoneEdited -= currentVM.updateZonesFromRightPanel;
            }

            SG4ELightCurtainModel.SG4EConfiguration currentConfiguration = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfiguration;
            // Both protected-area panels get a new middle view model built on the selected
            // device's configuration and current zone index, wired both ways through
            // ProtectedAreaZoneEdited.
            if (functionPanel is SG4EConfigurationStep1RightPanelProtectedAreaBlanking || functionPanel is SG4EConfigurationStep1RightPanelProtectedAreaMuting)
            {
                SG4EConfigurationStep1ProtectedAreaMiddlePanelViewModel nvm = new SG4EConfigurationStep1ProtectedAreaMiddlePanelViewModel(_editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMCommon, _selectedZoneIndex);
                this.ProtectedAreaZoneEdited += nvm.updateZonesFromRightPanel;
                nvm.ProtectedAreaZoneEdited += editedZonesFromView;
                _viewModel.MiddlePanelContainerContent = nvm.Content;
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelOSSDs)
            {
                // The other panels are static variants. For OSSD, NPN gives the NPN variant and
                // any other value gives the PNP variant.
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getPnpNpnSelection().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.NPN))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelOSSDNPN();
                }
                else
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelOSSDPNP();
                }
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelEDM)
            {
                // The EDM panel has four variants: EDM enabled or disabled, each with PNP or
                // another output type. For example, EDM DISABLED with NPN gives EDMDisableNPN.
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getEDMEnable().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.EDMEnable.ENABLED))
                {
                    if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getPnpNpnSelection().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.PNP))
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelEDMEnablePNP();
                    }
                    else
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelEDMEnableNPN();
                    }
                }
                else
                {
                    if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getPnpNpnSelection().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.PNP))
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelEDMDisablePNP();
                    }
                    else
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelEDMDisableNPN();
                    }
                }
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelCoding)
            {
                // CODE1 and CODE2 each have their own panel, and any other coding value shows
                // NoCode.
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getCoding().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.Coding.CODE1))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelCodingCoding1();
                }
                else if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getCoding().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.Coding.CODE2))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelCodingCoding2();
                }
                else
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelCodingNoCode();
                }
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelReductionRange)
            {
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getReductionRange().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.ReductionRange.LONG))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelReductionRangeLong();
                }
                else
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelReductionRangeShort();
                }
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelMutingDirection)
            {
                // This cast and the following muting/blanking casts assume the open panel matches
                // the device type. A mode switch clears functionPanel, so they do.
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMMuting).getMutingSelectionTL().Equals(SG4ELightCurtainModel.SG4EConfigurationACMMuting.MutingSelectionTL.L))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelMutingDirectionL();
                }
                else
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelMutingDirectionT();
                }
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelMutingTimeout)
            {
                // The muting timeout panel has a single variant that does not depend on any value.
                _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelMutingTimeout();
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelMutingFilter)
            {
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMMuting).MutingFilter.Equals(SG4ELightCurtainModel.SG4EConfigurationACMMuting.MutingFilterOffOn.OFF))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelMutingFilterDisabled();
                }
                else
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelMutingFilterEnabled();
                }
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelOverrideMode)
            {
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMMuting).getOverrideImpulsiveMantained().Equals(SG4ELightCurtainModel.SG4EConfigurationACMMuting.OverrideImpulsiveMantained.EDGE))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelOverrideEdgeTriggered();
                }
                else
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelOverrideLevelTriggered();
                }
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelRestartBlanking)
            {
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMBlanking).getRestartMode().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.RestartMode.AUTO))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelAutomaticRestartBlanking();
                }
                else
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelManualRestartBlanking();
                }
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelRestartMuting)
            {
                // In muting mode, AUTO restart gives one panel. MANUAL restart splits again on
                // override restart: AUTO gets one panel and any other value the other.
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMMuting).getRestartMode().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.RestartMode.AUTO))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelAutomaticRestartMuting();
                }
                else
                {
                    if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMMuting).getOverrideRestartMode().Equals(SG4ELightCurtainModel.SG4EConfigurationACMMuting.OverrideRestartMode.AUTO))
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelManualRestartMutingAutomaticOverrideRestart();
                    }
                    else
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelManualRestartMutingManualOverrideRestart();
                    }
                }
            }
            else if (functionPanel is SG4EConfigurationStep1RightPanelOverrideTimeout)
            {
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMMuting).getOverrideImpulsiveMantained().Equals(SG4ELightCurtainModel.SG4EConfigurationACMMuting.OverrideImpulsiveMantained.EDGE))
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelOverrideTimeoutEdgeTriggered();
                }
                else
                {
                    _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelOverrideTimeoutLevelTriggered();
                }
            }
            else
            {
                // Fallback for a null functionPanel or any panel without a case above, such as the
                // muting/blanking selection: the EDM panel, chosen the same way as in the EDM
                // branch.
                if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getEDMEnable().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.EDMEnable.ENABLED))
                {
                    if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getPnpNpnSelection().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.PNP))
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelEDMEnablePNP();
                    }
                    else
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelEDMEnableNPN();
                    }
                }
                else
                {
                    if ((currentConfiguration as SG4ELightCurtainModel.SG4EConfigurationACMCommon).getPnpNpnSelection().Equals(SG4ELightCurtainModel.SG4EConfigurationACMCommon.PNPNPNSelection.PNP))
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelEDMDisablePNP();
                    }
                    else
                    {
                        _viewModel.MiddlePanelContainerContent = new SG4EConfigurationStep1FunctionsMiddlePanelEDMDisableNPN();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the expanders for the current mode. Five are built in every mode (selection,
        /// OSSD, EDM, reduction range and coding), then seven more in muting mode or two in
        /// blanking mode. A first device of neither kind gets only the five, and an empty report
        /// gets an empty list. Headers are localized Labels from getLabel, and the style comes from
        /// the ExpanderStyle application resource.
        /// </summary>
        protected List<Expander> getCurrentExpandersFunctionsPanels()
        {
            List<Expander> l = new List<Expander>();

            if (_editableReport.Configurations.Count != 0)
            {
                Expander tmp = null;

                tmp = new Expander();
                tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                tmp.Content = new SG4EConfigurationStep1RightPanelMutingBlankingSelection();
                tmp.Header = getLabel("SG4E.Configuration.MutingBlankingSelection.Title", "Content");
                l.Add(tmp);

                tmp = new Expander();
                tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                tmp.Content = new SG4EConfigurationStep1RightPanelOSSDs();
                tmp.Header = getLabel("SG4E.Configuration.OSSDs.Title", "Content");
                l.Add(tmp);

                tmp = new Expander();
                tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                tmp.Content = new SG4EConfigurationStep1RightPanelEDM();
                tmp.Header = getLabel("SG4E.Configuration.EDM.Title", "Content");
                // Only the EDM expander starts expanded. panel_Expanded is attached after the list
                // is built, so this does not set functionPanel, and the EDM middle panel comes
                // from the fallback branch of setMiddlePanelContent.
                tmp.IsExpanded = true;
                l.Add(tmp);

                tmp = new Expander();
                tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                tmp.Content = new SG4EConfigurationStep1RightPanelReductionRange();
                tmp.Header = getLabel("SG4E.Configuration.ReductionRange.Title", "Content");
                l.Add(tmp);

                tmp = new Expander();
                tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                tmp.Content = new SG4EConfigurationStep1RightPanelCoding();
                tmp.Header = getLabel("SG4E.Configuration.Coding.Title", "Content");
                l.Add(tmp);

                // The first device's type picks the mode-specific expanders, the same device the
                // mode getter reads.
                SafetyDeviceConfiguration c = _editableReport.Configurations.First();
                if (c is SG4ELightCurtainModel.SG4EConfigurationACMMuting)
                {
                    #region Add a expander containing the Muting Restart function
                    tmp = new Expander();
                    tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                    tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                    tmp.Content = new SG4EConfigurationStep1RightPanelRestartMuting();
                    tmp.Header = getLabel("SG4E.Configuration.Restart.Muting.Title", "Content");
                    l.Add(tmp);
                    #endregion

                    tmp = new Expander();
                    tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                    tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                    tmp.Content = new SG4EConfigurationStep1RightPanelMutingDirection();
                    tmp.Header = getLabel("SG4E.Configuration.MutingDirection.Title", "Content");
                    l.Add(tmp);

                    tmp = new Expander();
                    tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                    tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                    tmp.Content = new SG4EConfigurationStep1RightPanelMutingTimeout();
                    tmp.Header = getLabel("SG4E.Configuration.MutingTimeout.Title", "Content");
                    l.Add(tmp);

                    tmp = new Expander();
                    tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                    tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                    tmp.Content = new SG4EConfigurationStep1RightPanelMutingFilter();
                    tmp.Header = getLabel("SG4E.Configuration.MutingFilter.Title", "Content");
                    l.Add(tmp);

                    #region Add a expander containing the Override function
                    tmp = new Expander();
                    tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                    tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                    tmp.Content = new SG4EConfigurationStep1RightPanelOverrideMode();
                    tmp.Header = getLabel("SG4E.Configuration.OverrideMode.Title", "Content");
                    l.Add(tmp);

                    tmp = new Expander();
                    tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                    tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                    tmp.Content = new SG4EConfigurationStep1RightPanelOverrideTimeout();
                    tmp.Header = getLabel("SG4E.Configuration.OverrideTimeout.Title", "Content");
                    l.Add(tmp);
                    #endregion

                    tmp = new Expander();
                    tmp.Style = (System.Windows.Style)Application.Current.Resources["ExpanderStyle"];
                    tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                    SG4EConfigurationStep1RightPanelProtectedAreaMuting cont = new SG4EConfigurationStep1RightPanelProtectedAreaMuting();
                    // The teach-in button of the new panel is wired here, so every rebuild wires
                    // its own new panels to buttonTeachIn_Click.
                    cont.TeachInButton.Click += buttonTeachIn_Click;
                    tmp.Header = getLabel("SG4E.Configuration.TotalPartialMuting.Title", "Content");
                    tmp.Content = cont;
                    // Called while the list is still being built. functionPanel at this point is
                    // still whatever it was before, so this picks the middle panel for the earlier
                    // selection; after a mode switch it is null, and this picks the EDM panel.
                    setMiddlePanelContent();
                    l.Add(tmp);
                }
                else if (c is SG4ELightCurtainModel.SG4EConfigurationACMBlanking)
                {
                    #region Add a expander containing the Blanking Restart
                    tmp = new Expander();
                    tmp.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ExpanderStyle"];
                    tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                    tmp.Content = new SG4EConfigurationStep1RightPanelRestartBlanking();
                    tmp.Header = getLabel("SG4E.Configuration.Restart.Blanking.Title", "Content");
                    l.Add(tmp);
                    #endregion

                    tmp = new Expander();
                    tmp.Style = (System.Windows.Style)Application.Current.Resources["ExpanderStyle"];
                    tmp.HorizontalContentAlignment = HorizontalAlignment.Stretch; tmp.VerticalContentAlignment = VerticalAlignment.Stretch;
                    SG4EConfigurationStep1RightPanelProtectedAreaBlanking cont = new SG4EConfigurationStep1RightPanelProtectedAreaBlanking();
                    tmp.Header = getLabel("SG4E.Configuration.ReducedResolutionBlanking.Title", "Content");
                    tmp.Content = cont;
                    cont.TeachInButton.Click += buttonTeachIn_Click;
                    l.Add(tmp);
                }
            }

            // Handler
            foreach (Expander exp in l)
            {
                // Every expander reports its opening to panel_Expanded, which keeps only one
                // expander open at a time.
                exp.Expanded += new RoutedEventHandler(panel_Expanded);
            }

            return l;
        }
        
        /// <summary>
        /// Handles the "Expanded" event on the "FunctionsExpanders" elements
        /// </summary>
        private void panel_Expanded(object sender, RoutedEventArgs e)
        {
            // Get a reference to the Expander that was clicked.
            Expander clickedExpander = sender as Expander;
            if (clickedExpander == null) return;
            // Collapse every other expander of the list
            foreach (Expander exp in FunctionsExpanders.Items.OfType<Expander>())
            {
                // If this is not the one that was clicked...
                if (exp != clickedExpander)
                {
                    // Collapsing the others raises Collapsed rather than Expanded, so this loop
                    // does not re-enter the handler.
                    exp.IsExpanded = false;
                }
            }
            // The opened expander's content becomes functionPanel, which setMiddlePanelContent
            // tests by type. Collapsing an expander by hand leaves functionPanel and the middle
            // panel unchanged.
            functionPanel = clickedExpander.Content;
            setMiddlePanelContent();
        }
        #endregion // Methods for the GUI

        #region Public events

        /// <summary>
        /// Copies the event to a local before the null test, so the call uses the same delegate
        /// that was tested even if a handler is removed in between.
        /// </summary>
        protected void OnProtectedAreaChanged(ProtectedAreaEditZoneEventArgs e)
        {
            EventHandler<ProtectedAreaEditZoneEventArgs> handler = ProtectedAreaZoneEdited;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised after zone edits, changes of zone selection and teach-in, carrying the selected
        /// zone index. setMiddlePanelContent subscribes the protected-area middle view model to it
        /// and unsubscribes the previous one.
        /// </summary>
        public event EventHandler<ProtectedAreaEditZoneEventArgs> ProtectedAreaZoneEdited;

        /// <summary>
        /// Rebuilds the blanking type combo for the selected zone of the selected blanking device.
        /// It is called from the SelectedZoneIndex setter and therefore runs inside updateZoneIndex
        /// with isUpdatingList set.
        /// </summary>
        protected void updateBlankingTypeList()
        {
            SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
            if (currentConf == null)
            {
                throw new NotImplementedException();
            }

            if (SelectedZoneIndex != -1)
            {
                // The zone as allocated now is put in front of the alternatives available for it,
                // which is why the BlankingTypeSelectionBinding setter subtracts 1.
                List<BlankingZoneBase> zoneTypeChoices = currentConf.getAvailableBlankingZoneInAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex);
                zoneTypeChoices.Insert(0, currentConf.getAllocatedBlankingZoneList().ElementAt(SelectedZoneIndex));

                BlankingTypeSelectionList = getTextBlockListFromBlankingZonesList(zoneTypeChoices);
                // Entry 0 selects the current zone. Because isUpdatingList is set, this assignment
                // does not rewrite the zone list.
                BlankingTypeSelectionBinding = 0;
            }
            else
            {
                // With no zone selected, the combo gets an empty list and -1, which leaves it with
                // no selection.
                BlankingTypeSelectionList = new List<TextBlock>();
                BlankingTypeSelectionBinding = -1;
            }
        }

        /// <summary>
        /// Maps each zone to a localized TextBlock by its runtime type, keeping list order. The
        /// first matching is test wins, and an unknown type throws, so a new zone type needs its
        /// own case here.
        /// </summary>
        protected List<TextBlock> getTextBlockListFromBlankingZonesList(List<BlankingZoneBase> blankingZones)
        {
            List<TextBlock> list = new List<TextBlock>();

            foreach (BlankingZoneBase b in blankingZones)
            {
                if (b is FixedBlankingZone)
                {
                    list.Add(Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.ReducedResolutionBlanking.Combo.FB", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock);
                }
                else if (b is FixedBlankingIncreasedToleranceTop)
                {
                    list.Add(Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.ReducedResolutionBlanking.Combo.FBTA.TOP", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock);
                }
                else if (b is FixedBlankingIncreasedToleranceBottom)
                {
                    list.Add(Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.ReducedResolutionBlanking.Combo.FBTA.BOTTOM", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock);
                }
                else if (b is FloatingBlankingZoneTotalSurveillance)
                {
                    list.Add(Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.ReducedResolutionBlanking.Combo.FBTS", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock);
                }
                else if (b is FloatingBlankingZonePartialSurveillance)
                {
                    list.Add(Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.ReducedResolutionBlanking.Combo.FBPS", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock);
                }
                else
                {
                    throw new NotImplementedException();
                }
            }

            return list;
        }

        /// <summary>
        /// Handles a device selection change: the device at e.SelectedIndex becomes selected, and
        /// its zone and middle panel are chosen again.
        /// </summary>
        public void LightCurtainSelectionChanged(object sender, ChangeLightCurtainSelectionEventArgs e)
        {
            this.setLightCurtain(e.SelectedIndex);
        }

        #endregion // Public events    

        #region Protected utility methods

        /// <summary>
        /// The only place shown that assigns SelectedZoneIndex. Through that setter it raises every
        /// protected-area notification and, in blanking mode, rebuilds the type combo.
        /// </summary>
        protected void updateZoneIndex(int index)
        {
            this.isUpdatingList = true; // Avoid that the combo (since blankingTypeSelection is a property) is updated, because the list has changed. The new list has to be created.
            SelectedZoneIndex = index;
            this.isUpdatingList = false;
        }

        /// <summary>
        /// Makes index the selected device, selects its first zone or none (-1), and refreshes the
        /// middle panel. An index outside the report makes ElementAt throw, after
        /// _selectedLightCurtainIndex has already been changed.
        /// </summary>
        protected void setLightCurtain(int index)
        {
            this._selectedLightCurtainIndex = index;

            if (_editableReport.Configurations.ElementAt(this._selectedLightCurtainIndex) is SG4ELightCurtainModel.SG4EConfigurationACMMuting)
            {
                SG4ELightCurtainModel.SG4EConfigurationACMMuting currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMMuting;
                if (currentConf.getAllocatedMutingZonesArray().Count > 0)
                {
                    this.updateZoneIndex(0);
                }
                else
                {
                    this.updateZoneIndex(-1);
                }
            }
            else if (_editableReport.Configurations.ElementAt(this._selectedLightCurtainIndex) is SG4ELightCurtainModel.SG4EConfigurationACMBlanking)
            {
                SG4ELightCurtainModel.SG4EConfigurationACMBlanking currentConf = _editableReport.Configurations.ElementAt(_selectedLightCurtainIndex) as SG4ELightCurtainModel.SG4EConfigurationACMBlanking;
                if (currentConf.getAllocatedBlankingZoneList().Count > 0)
                {
                    this.updateZoneIndex(0);
                }
                else
                {
                    this.updateZoneIndex(-1);
                }
            }
            else
            {
                throw new NotImplementedException();
            }

            // The middle panel is refreshed last, so a protected-area middle panel is built with
            // the zone index just chosen.
            setMiddlePanelContent();
        }

        /// <summary>
        /// Creates a Label whose content is bound to the Dictionary property of
        /// LanguageContext.Current through a LanguageConverter made from uid and vid. The text
        /// therefore comes through the binding rather than as a fixed string.
        /// </summary>
        protected Label getLabel(string uid, string vid)
        {
            Label label = new Label();
            System.Windows.Data.Binding binding;

            LanguageConverter conv = new LanguageConverter(uid, vid, "");

            binding = new System.Windows.Data.Binding("Dictionary") { Source = LanguageContext.Current, Mode = System.Windows.Data.BindingMode.TwoWay };
            binding.Converter = conv;
            label.SetBinding(Label.ContentProperty, binding);

            return label;
        }

        /// <summary>
        /// Keeps ChangesList a set of marker names. With isAdded true the name is added if it is
        /// absent, and with false it is removed if present. The callers are the marker getters, so
        /// the list reflects only markers the view has read.
        /// </summary>
        private void UpdateChanges(string properyName, bool isAdded)
        {
            if (isAdded == true)
            {
                // Adding a name that is already listed does nothing, so repeated reads of a
                // changed marker keep a single entry.
                var tmp = ChangesList.Where(x => x == properyName).FirstOrDefault();
                if (tmp == null)
                {
                    ChangesList.Add(properyName);
                }
            }
            else
            {
                var tmp = ChangesList.Where(x => x == properyName).FirstOrDefault();
                if (tmp != null)
                {
                    ChangesList.Remove(tmp);
                }
            }

            // A new list, so that whoever shows the list hears of the change.
            ChangesList = ChangesList.ToList();
            // ChangesDetected is true exactly when at least one marker name is listed.
            ChangesDetected = ChangesList.Any();
        }

        #endregion // Protected utility methods
    }
}
