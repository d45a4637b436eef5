/*
 * Checks two parts of the shell that run without WPF: which menu commands are enabled for the
 * logged-in role, and whether the network settings view model folds edits back into its
 * configuration. The role test logs in through the UserManager singleton before any CanExecute
 * call, so the asserted results depend on that call coming first.
 */
using System.Net;
using System.Windows.Input;
using SafetyManagers.UserManager;
using SafetySystemModel;
using UIController.Commands.Menu.Device;
using UIController.Commands.Menu.File;
using UIController.Commands.Menu.File.Open;
using UIController.Commands.Menu.Job;
using UIController.Commands.Menu.Options;
using UIController.ViewModels;
using Xunit;

namespace NorvaNo.Tests
{
    /// <summary>
    /// The shell's parts that run without WPF: the menu follows the logged-in role, and the
    /// network settings dialog hands back what was edited.
    /// </summary>
    public class ShellTests
    {
        [Theory]
        [InlineData(UserType.MAINTAINER, "maintainer", false)]
        [InlineData(UserType.INTEGRATOR, "integrator", true)]
        public void MenuCommandsFollowTheLoggedInRole(UserType role, string password, bool programs)
        {
            // Each case logs in first, so the checks reflect this row's role rather than whatever
            // login came before.
            UserManager.Instance.UserLogin(new User(role), password);

            // These two commands are expected to be enabled for both roles.
            Assert.True(new MonitorCommand().CanExecute(null));
            Assert.True(new ChangeUserPasswordCommand().CanExecute(null));
            foreach (ICommand command in new ICommand[] { new NewConfigurationCommand(), new OpenReportsFromDeviceCommand(), new OpenLogFromDeviceCommand(), new OpenProgrammingLogFromDeviceCommand(), new SettingsCommand() })
            {
                // These are enabled only for the integrator: the maintainer row expects false and
                // the integrator row expects true.
                Assert.Equal(programs, command.CanExecute(null));
            }
        }

        [Fact]
        public void NetworkSettingsDialogReturnsTheEditedConfiguration()
        {
            SafetySystemIPNetworkConnectionConfigurationWindowViewModel viewModel = new SafetySystemIPNetworkConnectionConfigurationWindowViewModel();
            viewModel.SafetySystemIPNetworkConnectionConfiguration = new SafetySystemIPNetworkConnectionConfiguration(
                IPAddress.Parse("10.1.2.3"), IPAddress.Parse("255.255.0.0"), new Hostname("dongle"), false);

            viewModel.IPAddressBytes[3] = 9;
            viewModel.Hostname = "line2";
            viewModel.DHCPEnable = true;

            // The expected value is a new instance, so this passes only if the configuration
            // compares equal by value.
            Assert.Equal(new SafetySystemIPNetworkConnectionConfiguration(
                IPAddress.Parse("10.1.2.9"), IPAddress.Parse("255.255.0.0"), new Hostname("line2"), true),
                viewModel.SafetySystemIPNetworkConnectionConfiguration);
        }
    }
}
