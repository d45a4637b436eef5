using System;
using System.IO;
using System.Windows;
using Localization;
using SafetyManagers;
using SafetyManagers.CommunicationManager;
using SafetyManagers.DeviceManager;
using NorvaNo.Views;

namespace NorvaNo
{
    /// <summary>
    /// Interaction logic for App.xaml: the start of the program.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Loads the texts, sets the plug-in and the discovery going, asks the user to log in,
        /// then shows the Shell. Closing the login ends the program.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            LanguageDictionary.CurrentDictionary = new LanguageDictionary(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", "en-US.xml"));
            CSafetyDeviceManager.Instance.addDevice(new LANBEVO.SafetyDeviceManagerInterface());
            CSafetyCommunicationManager.Instance.restartDiscovery();
            LogManager.Instance.persistentAndVolatileLog("NorvaNo started");

            // The login is shown before the Shell exists, so the Shell is made the MainWindow
            // explicitly: the commands reach it through Application.Current.MainWindow.
            bool? login = new UserChangeWindow().ShowDialog();
            if (login != true)
            {
                Shutdown();
                return;
            }

            Shell shell = new Shell();
            MainWindow = shell;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            shell.Show();
        }

        /// <summary>
        /// However the program ends, the device is let go: the driver's threads would keep it running.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            if (CSafetyCommunicationManager.Instance.IsConnected)
            {
                CSafetyCommunicationManager.Instance.disconnect();
            }
            base.OnExit(e);
        }
    }
}
