/*
 * Exercises the process-wide managers the shell uses: login and password change backed by
 * Users.txt, loading a configuration file whose first bytes name its series, and refusal of model
 * lists that form no cascade. Because every test shares the same singletons, each test restores
 * what it changes, and plugIn registers the SG4-E device once before any configuration is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LANBEVO;
using SafetyManagers.DeviceManager;
using SafetyManagers.SafetySystemManager;
using SafetyManagers.UserManager;
using SafetySystemModel;
using SG4E;
using SG4E.SG4ELightCurtainModel;
using SG4E.SGDongleModel;
using Xunit;

// The discovery and connection tests share the stand-in's ports and the managers with the driver tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorvaNo.Tests
{
    /// <summary>
    /// The users, the configuration files and the plug-in registry, as the shell calls them.
    /// </summary>
    public class ManagerTests
    {
        /// <summary>
        /// The model every test here builds from; it is also the lock object in plugIn, so it must
        /// stay one shared static instance.
        /// </summary>
        internal static readonly SG4EModelID Model = new SG4EModelID(SG4EModelID.SG4EResolution.RES_14, 32);

        /// <summary>
        /// Registers the SG4-E plug-in once, as the program's start does.
        /// </summary>
        internal static void plugIn()
        {
            // The lock turns the check and the add into one step, so two callers cannot both see
            // zero models and register the device twice.
            lock (Model)
            {
                // An empty simulator model list is taken as the sign that no device has been added
                // yet.
                if (CSafetyDeviceManager.Instance.SimulatorListModels.Count == 0)
                {
                    CSafetyDeviceManager.Instance.addDevice(new SafetyDeviceManagerInterface());
                }
            }
        }

        [Fact]
        public void LoginTakesOnlyTheUsersPassword()
        {
            User maintainer = UserManager.Instance.Users.Single(u => u.getUserType() == UserType.MAINTAINER);

            // A different password is refused, and only the maintainer's own password logs in
            // below.
            Assert.Throws<UserPasswordNotValidException>(() => UserManager.Instance.UserLogin(maintainer, "integrator"));
            UserManager.Instance.UserLogin(maintainer, "maintainer");

            Assert.True(UserManager.Instance.HasCurrentUser);
            Assert.Same(maintainer, UserManager.Instance.CurrentUser);
        }

        [Fact]
        public void ChangedPasswordIsCheckedOnTheCurrentUsersPasswordAndSaved()
        {
            User manufacturer = UserManager.Instance.Users.Single(u => u.getUserType() == UserType.MANUFACTURER);
            // The maintainer is taken from the manufacturer's manageable users, so the change
            // below is one the logged-in manufacturer may make.
            User maintainer = manufacturer.ManageableUsers.Single(u => u.getUserType() == UserType.MAINTAINER);
            UserManager.Instance.UserLogin(manufacturer, "manufacturer");

            // The last argument must be the current user's password, so the maintainer's own old
            // password is refused here.
            Assert.Throws<UserPasswordNotValidException>(() => UserManager.Instance.ChangePassword(maintainer, "m2", "maintainer"));
            Assert.Throws<NewUserPasswordNotValidException>(() => UserManager.Instance.ChangePassword(maintainer, "", "manufacturer"));
            try
            {
                UserManager.Instance.ChangePassword(maintainer, "m2", "manufacturer");

                // The change is written straight to Users.txt beside the test assembly as a
                // TYPE=password line.
                Assert.Contains("MAINTAINER=m2", File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users.txt")));
                Assert.Throws<UserPasswordNotValidException>(() => UserManager.Instance.UserLogin(maintainer, "maintainer"));
                UserManager.Instance.UserLogin(maintainer, "m2");
            }
            finally
            {
                // The finally block logs the manufacturer back in and restores the old password,
                // so Users.txt and later tests keep the shipped state even when an assert fails.
                UserManager.Instance.UserLogin(manufacturer, "manufacturer");
                UserManager.Instance.ChangePassword(maintainer, "maintainer", "manufacturer");
            }
        }

        [Fact]
        public void ConfigurationFileLoadsThroughThePlugInOfItsSeries()
        {
            plugIn();
            SafetySystemConfiguration saved = CSafetyDeviceManager.Instance.getSafetySystemConfiguration(new SG4ESeriesID(), new List<ModelID> { Model, Model });
            string path = Path.GetTempFileName();
            // The file layout is the series ID's bytes, in BitConverter's machine byte order,
            // followed by the plug-in's serialization of the configuration.
            File.WriteAllBytes(path, BitConverter.GetBytes(SG4ESeriesID.SERIES_ID).Concat(CSafetyDeviceManager.Instance.toArray(saved)).ToArray());
            SafetySystemConfigurationManager manager = SafetySystemConfigurationManager.Instance;
            // Resetting first means no configuration left by another test counts as current.
            manager.ResetCurrentSafetySystem();

            SafetySystemConfiguration loaded = manager.LoadSafetySystemFromFile(path);
            // Setting the loaded configuration as current marks it unchanged, and assigning a
            // different one afterwards flips IsSafetySystemConfigurationChanged to true.
            manager.CurrentSafetySystemConfiguration = loaded;

            Assert.Equal(saved.ModelsIDs, loaded.ModelsIDs);
            Assert.Equal(CSafetyDeviceManager.Instance.toArray(saved), CSafetyDeviceManager.Instance.toArray(loaded));
            Assert.False(manager.IsSafetySystemConfigurationChanged);
            manager.CurrentSafetySystemConfiguration = CSafetyDeviceManager.Instance.getSafetySystemConfiguration(new SG4ESeriesID(), new List<ModelID> { Model });
            Assert.True(manager.IsSafetySystemConfigurationChanged);
            manager.ResetCurrentSafetySystem();
            File.Delete(path);
        }

        [Fact]
        public void ConfigurationFileThatCannotBeReadGivesNull()
        {
            plugIn();
            string path = Path.GetTempFileName();
            // The series ID is valid but the three bytes after it are not a readable
            // configuration, so the manager returns null instead of throwing.
            File.WriteAllBytes(path, BitConverter.GetBytes(SG4ESeriesID.SERIES_ID).Concat(new byte[] { 2, 0xFD, 1 }).ToArray());

            Assert.Null(SafetySystemConfigurationManager.Instance.LoadSafetySystemFromFile(path));
            File.Delete(path);
        }

        [Fact]
        public void ModelsThatFormNoCascadeAreRefused()
        {
            plugIn();

            // Four curtains are more than a cascade takes, and a curtain followed by a dongle
            // mixes models; both lists are refused.
            Assert.Throws<CannotEditCascadeTopologyException>(() => CSafetyDeviceManager.Instance.getSafetySystemConfiguration(new SG4ESeriesID(), Enumerable.Repeat<ModelID>(Model, 4).ToList()));
            Assert.Throws<CannotEditCascadeTopologyException>(() => CSafetyDeviceManager.Instance.getSafetySystemConfiguration(new SG4ESeriesID(), new List<ModelID> { Model, new SGDongleModelID() }));
        }
    }
}
