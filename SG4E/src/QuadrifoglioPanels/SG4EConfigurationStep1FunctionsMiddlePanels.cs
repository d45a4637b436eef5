/*
 * Explanatory panels for the configuration functions, each a wrapping text block whose text is
 * bound to the current language dictionary. Every subclass only passes a fixed name to the shared
 * constructor, which appends it to the key prefix; their parameterless constructors let each panel
 * be created by its type alone. Because the text is a binding on LanguageContext.Current, a panel
 * already shown follows a change of dictionary, and a key the dictionary lacks shows an empty
 * text.
 */
using System.Windows;
using System.Windows.Controls;
using Utilities;

namespace SG4E.QuadrifoglioPanels
{
    /// <summary>
    /// Explanatory middle panel of a configuration function: one localized text, whose key is
    /// SG4E.Configuration.MiddlePanel. followed by the panel's name.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanel : UserControl
    {
        /// <summary>
        /// The key is looked up with the Text attribute of its Value element; getLocalized returns
        /// the text block it bound, which becomes the panel's content.
        /// </summary>
        public SG4EConfigurationStep1FunctionsMiddlePanel(string name)
        {
            // Wrapping keeps long explanations inside the panel's width instead of widening it.
            TextBlock text = new TextBlock() { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10) };
            Content = LocalizationUtilities.getLocalized("SG4E.Configuration.MiddlePanel." + name, text, "Text", TextBlock.TextProperty);
        }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.OSSDNPN.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelOSSDNPN : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelOSSDNPN() : base("OSSDNPN") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.OSSDPNP.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelOSSDPNP : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelOSSDPNP() : base("OSSDPNP") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.EDMEnablePNP.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelEDMEnablePNP : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelEDMEnablePNP() : base("EDMEnablePNP") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.EDMEnableNPN.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelEDMEnableNPN : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelEDMEnableNPN() : base("EDMEnableNPN") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.EDMDisablePNP.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelEDMDisablePNP : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelEDMDisablePNP() : base("EDMDisablePNP") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.EDMDisableNPN.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelEDMDisableNPN : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelEDMDisableNPN() : base("EDMDisableNPN") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.CodingCoding1.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelCodingCoding1 : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelCodingCoding1() : base("CodingCoding1") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.CodingCoding2.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelCodingCoding2 : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelCodingCoding2() : base("CodingCoding2") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.CodingNoCode.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelCodingNoCode : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelCodingNoCode() : base("CodingNoCode") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.MutingDirectionL.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelMutingDirectionL : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelMutingDirectionL() : base("MutingDirectionL") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.MutingDirectionT.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelMutingDirectionT : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelMutingDirectionT() : base("MutingDirectionT") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.MutingTimeout.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelMutingTimeout : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelMutingTimeout() : base("MutingTimeout") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.MutingFilterDisabled.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelMutingFilterDisabled : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelMutingFilterDisabled() : base("MutingFilterDisabled") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.MutingFilterEnabled.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelMutingFilterEnabled : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelMutingFilterEnabled() : base("MutingFilterEnabled") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.OverrideEdgeTriggered.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelOverrideEdgeTriggered : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelOverrideEdgeTriggered() : base("OverrideEdgeTriggered") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.OverrideLevelTriggered.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelOverrideLevelTriggered : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelOverrideLevelTriggered() : base("OverrideLevelTriggered") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.AutomaticRestartBlanking.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelAutomaticRestartBlanking : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelAutomaticRestartBlanking() : base("AutomaticRestartBlanking") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.ManualRestartBlanking.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelManualRestartBlanking : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelManualRestartBlanking() : base("ManualRestartBlanking") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.AutomaticRestartMuting.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelAutomaticRestartMuting : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelAutomaticRestartMuting() : base("AutomaticRestartMuting") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.ManualRestartMutingAutomaticOverrideRestart.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelManualRestartMutingAutomaticOverrideRestart : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelManualRestartMutingAutomaticOverrideRestart() : base("ManualRestartMutingAutomaticOverrideRestart") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.ManualRestartMutingManualOverrideRestart.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelManualRestartMutingManualOverrideRestart : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelManualRestartMutingManualOverrideRestart() : base("ManualRestartMutingManualOverrideRestart") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.OverrideTimeoutEdgeTriggered.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelOverrideTimeoutEdgeTriggered : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelOverrideTimeoutEdgeTriggered() : base("OverrideTimeoutEdgeTriggered") { }
    }

    /// <summary>
    /// Reads key SG4E.Configuration.MiddlePanel.OverrideTimeoutLevelTriggered.
    /// </summary>
    public class SG4EConfigurationStep1FunctionsMiddlePanelOverrideTimeoutLevelTriggered : SG4EConfigurationStep1FunctionsMiddlePanel
    {
        public SG4EConfigurationStep1FunctionsMiddlePanelOverrideTimeoutLevelTriggered() : base("OverrideTimeoutLevelTriggered") { }
    }
}
