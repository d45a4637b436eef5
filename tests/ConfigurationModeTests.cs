/*
 * Checks the configuration-mode expander view model with no device connected. The three step flags
 * behave as a single choice. Selecting each step's one sub-item raises SafetyStepChanged only for
 * the configuration step, while programming and monitoring stay disabled.
 */
using System.Collections.Generic;
using System.Linq;
using SafetySystemModel;
using UIController.ViewModels.JobConfigurationMode.UserControls;
using Xunit;

namespace NorvaNo.Tests
{
    /// <summary>
    /// The steps of the configuration mode, as the view's expander offers them.
    /// </summary>
    public class ConfigurationModeTests
    {
        [Fact]
        public void SelectingAStepDeselectsTheOtherTwo()
        {
            JCMExpanderViewModel expander = new JCMExpanderViewModel();

            // The third step is set after the first, so it must clear the first; the second step
            // was never set but is checked as well.
            expander.FirstStepIsSelected = true;
            expander.ThirdStepIsSelected = true;

            Assert.False(expander.FirstStepIsSelected);
            Assert.False(expander.SecondStepIsSelected);
            Assert.True(expander.ThirdStepIsSelected);
        }

        [Fact]
        public void WithoutAConnectedDeviceOnlyTheConfigurationStepCanBePicked()
        {
            JCMExpanderViewModel expander = new JCMExpanderViewModel();
            // Collects every step the view model announces, so the test can count them as well as
            // read them.
            List<ConfigurationStep> picked = new List<ConfigurationStep>();
            expander.SafetyStepChanged += (sender, e) => picked.Add(e.SelectedStep);

            // Each step must have exactly one sub-item, or Single throws. They are picked in the
            // order third, second, first, and only the last pick reaches the handler.
            expander.ThirdStepSubItems.Single().SelectCommand.Execute(null);
            expander.SecondStepSubItems.Single().SelectCommand.Execute(null);
            expander.FirstStepSubItems.Single().SelectCommand.Execute(null);

            Assert.False(expander.IsProgrammingEnabled);
            Assert.False(expander.IsMonitoringEnabled);
            Assert.Equal(ConfigurationStep.StepLocalAppSide, Assert.Single(picked));
        }
    }
}
