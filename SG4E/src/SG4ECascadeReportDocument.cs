/*
 * Lays out a configuration report as plain text lines and pages them into a FixedDocument.
 * getLines turns one report into lines, adding the programming ID and each device's serial and
 * firmware only when the report is a SafetySystemConfigurationReport; GetDocument appends the
 * previous report's lines under a heading, and addPages cuts the list into fixed-size pages. The
 * log document calls the same two static helpers.
 */
using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace SG4E
{
    /// <summary>
    /// <see cref="SG4ECascadeReportDocument"/> class.
    /// A report as pages of text lines: where, when and by whom the cascade was programmed, and each
    /// curtain's model, configuration kind and ID (with serial and firmware for a cascade). A
    /// previous report, when given, follows.
    /// </summary>
    public class SG4ECascadeReportDocument : SafetySystemConfigurationReportDocument
    {
        /// <summary>
        /// Page sizes and margin are in WPF device-independent units of 1/96 inch.
        /// </summary>
        protected const double PAGE_WIDTH = 793.7;
        protected const double PAGE_HEIGHT = 1122.5;
        protected const double PAGE_MARGIN = 60;
        /// <summary>
        /// Each page holds up to 60 lines: 130 lines start pages at 0, 60 and 120, giving 3 pages.
        /// </summary>
        protected const int LINES_PER_PAGE = 60;

        protected SafetySystemConfigurationReportCloner current;
        protected SafetySystemConfigurationReportCloner previous;

        public SG4ECascadeReportDocument(SG4ECascadeReport current, SG4ECascadeReport previous)
        {
            this.current = current;
            this.previous = previous;
        }

        public SG4ECascadeReportDocument(SG4ECascadeReportCloner current, SG4ECascadeReportCloner previous)
        {
            this.current = current;
            this.previous = previous;
        }

        public void GetDocument(FixedDocument document)
        {
            List<string> lines = getLines(current);
            // With no previous report, only the current one is printed, without the blank line and
            // heading.
            if (previous != null)
            {
                lines.Add(string.Empty);
                lines.Add("Previous configuration");
                lines.AddRange(getLines(previous));
            }
            addPages(document, lines);
        }

        internal static List<string> getLines(SafetySystemConfigurationReportCloner report)
        {
            // Null unless the report is a SafetySystemConfigurationReport; that alone decides
            // whether the ID and per-device details appear.
            SafetySystemConfigurationReport cascadeReport = report as SafetySystemConfigurationReport;
            List<string> lines = new List<string>();
            lines.Add("Location: " + report.Location.getLocation());
            lines.Add("Programmed by " + report.ProgrammingGUIInformation.getProgrammingUser().getUserType() + " on " + report.ProgrammingGUIInformation.getProgrammingDateTime()
                + ", software version " + report.ProgrammingGUIInformation.getGUISoftwareVersion());
            if (cascadeReport != null)
            {
                // X8 pads to eight hex digits: an ID of 255 prints as 0x000000FF.
                lines.Add("Programming ID: 0x" + cascadeReport.SafetySystemProgrammingID.getID().ToString("X8"));
            }
            List<SafetyDeviceConfiguration> configurations = report.SafetySystemConfiguration.Configurations;
            for (int i = 0; i < configurations.Count; i++)
            {
                SafetyDeviceConfiguration configuration = configurations[i];
                // The kind is tested in order, ACM muting then ACM blanking; any other
                // configuration is printed as BCM.
                string line = "Light curtain " + (i + 1) + ": " + configuration.getModelID().Name + ", "
                    + (configuration is SG4EConfigurationACMMuting ? "ACM muting" : configuration is SG4EConfigurationACMBlanking ? "ACM blanking" : "BCM")
                    + ", configuration ID 0x" + configuration.getConfigurationID().getID().ToString("X8");
                if (cascadeReport != null)
                {
                    // Device information is matched to a configuration by position, so the list
                    // needs an entry for each configuration index.
                    ConfigurationDeviceInformation information = cascadeReport.ConfigurationsDeviceInformation[i];
                    line += ", s/n " + information.getSerialNumber().getSerialNumber() + ", firmware " + information.getDeviceSoftwareVersion();
                }
                lines.Add(line);
            }
            return lines;
        }

        internal static void addPages(FixedDocument document, List<string> lines)
        {
            // The first == 0 test makes an empty line list still produce one blank page.
            for (int first = 0; first == 0 || first < lines.Count; first += LINES_PER_PAGE)
            {
                FixedPage page = new FixedPage() { Width = PAGE_WIDTH, Height = PAGE_HEIGHT };
                page.Children.Add(new TextBlock() { Text = string.Join(Environment.NewLine, lines.Skip(first).Take(LINES_PER_PAGE)), Margin = new Thickness(PAGE_MARGIN) });
                // PageContent receives its FixedPage through IAddChild.
                PageContent content = new PageContent();
                ((IAddChild)content).AddChild(page);
                document.Pages.Add(content);
            }
        }
    }
}
