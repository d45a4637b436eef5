/*
 * Pairs a SafetySystemConfigurationReport with a progressive number for a reports list. Name
 * builds a new bold TextBlock on each read. Its first run is a localized label bound to
 * LanguageContext.Current, and its second is the number padded to two digits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Localization;
using SafetySystemModel;

namespace UIController.ViewModels.ReportsManagementMode
{
    public class ReportsRepositoryEntryModel
    {
        public ReportsRepositoryEntryModel(SafetySystemConfigurationReport report, int progressive)
        {
            this.Report = report;
            this.Progressive = progressive;
        }

        /// <summary>
        /// The run binds to the Dictionary property of LanguageContext.Current. LanguageConverter
        /// turns that into the text for uid and vid, so the label is recomputed whenever the
        /// binding updates.
        /// </summary>
        protected Run getRun(string uid, string vid)
        {
            Run run = new Run();
            
            Binding textProperyBinding = new Binding("Dictionary")
                   {
                       Source = LanguageContext.Current,
                       Mode = BindingMode.TwoWay
                   };

            LanguageConverter languageConverter = new LanguageConverter(uid, vid, "");
            textProperyBinding.Converter = languageConverter;
            run.SetBinding(Run.TextProperty, textProperyBinding);

            return run;
        }

        /// <summary>
        /// Each get creates a new TextBlock. With format D2, progressive 7 shows as " 07" after the
        /// label and 123 stays " 123".
        /// </summary>
        public TextBlock Name
        {
            get
            {
                return new TextBlock
                {
                    Inlines = {
                            getRun("Reports.List.Report", "Text"),
                            new Run(" " + Progressive.ToString("D2"))
                    },
                    FontSize = 14,
                    FontWeight = FontWeights.Bold
                };
            }
        }

        public int Progressive { get; set; }

        public SafetySystemConfigurationReport Report { get; set; }
    }
}
