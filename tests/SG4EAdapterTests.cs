/*
 * Calls the SG4-E plug-in only through its IDevice interface, as the device manager does: building
 * cascade configurations from model lists, matching systems against a file's configuration, and
 * listing the available models with the cascades they may form.
 */
using System.Collections.Generic;
using System.Linq;
using LANBEVO;
using SafetyManagers.DeviceManager;
using SafetySystemModel;
using SG4E;
using SG4E.SG4ELightCurtainModel;
using SG4E.SGDongleModel;
using SG4EBrand;
using Xunit;
using CascadePosition = SG4E.SG4ELightCurtainModel.SG4EConfigurationACMCommon.CascadePosition;
using ACMCommon = SG4E.SG4ELightCurtainModel.SG4EConfigurationACMCommon;

namespace NorvaNo.Tests
{
    /// <summary>
    /// The SG4-E plug-in as the device manager calls it: through an IDevice reference.
    /// </summary>
    public class SG4EAdapterTests
    {
        private static readonly SG4EModelID Model14 = new SG4EModelID(SG4EModelID.SG4EResolution.RES_14, 32);
        /// <summary>
        /// A second resolution, so the tests can tell the order of a mixed cascade.
        /// </summary>
        private static readonly SG4EModelID Model30 = new SG4EModelID(SG4EModelID.SG4EResolution.RES_30, 24);

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets a fresh plug-in
        /// object.
        /// </summary>
        private readonly IDevice device = new SafetyDeviceManagerInterface();

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void ModelsGiveConfigurationsInCascadeOrder(int count)
        {
            List<ModelID> models = Enumerable.Repeat<ModelID>(Model14, count).ToList();

            SafetySystemConfiguration configuration = device.getSafetySystemConfiguration(models);

            Assert.Equal(count, configuration.Configurations.Count);
            for (int i = 0; i < count; i++)
            {
                ACMCommon curtain = Assert.IsAssignableFrom<ACMCommon>(configuration.Configurations[i]);
                // Curtain i carries position (CascadePosition)i, and every curtain carries the
                // last position, (CascadePosition)(count - 1); with count 3 that is position 2 for
                // all three curtains.
                Assert.Equal((CascadePosition)i, curtain.getCascadePosition());
                Assert.Equal((CascadePosition)(count - 1), curtain.getCascadeConfiguration());
                Assert.Equal(Model14, curtain.getModelID());
            }
        }

        [Fact]
        public void AFileConfigurationSuitsACascadeOfTheSameModelsInOrderAndAnyCloner()
        {
            SafetySystemConfiguration file = device.getSafetySystemConfiguration(new List<ModelID> { Model14, Model30 });

            Assert.True(device.getSafetySystem(new List<ModelID> { Model14, Model30 }).IsCompliantWith(file));
            // The reversed order fails, so compliance compares the model at each position.
            Assert.False(device.getSafetySystem(new List<ModelID> { Model30, Model14 }).IsCompliantWith(file));
            // An empty model list is the cloner case, which accepts the file's configuration.
            Assert.True(device.getSafetySystem(new List<ModelID>()).IsCompliantWith(file));
        }

        [Fact]
        public void TheAvailableModelsAreTheBrandsAndEachMakesASystem()
        {
            List<ModelID> models = device.getAvailableModels();

            List<string> names = new List<string>();
            foreach (byte resolution in new byte[] { 14, 30 })
            {
                // Resolution 14 counts 16 per module and 30 counts 8, so modules 1 to 12 give 24
                // names, and the plug-in must list exactly these names in this order.
                byte perModule = (byte)(resolution == 14 ? 16 : 8);
                for (int modules = 1; modules <= 12; modules++)
                {
                    names.Add(SG4EModelIDNaming.GetDeviceName(resolution, 150, modules * perModule, perModule));
                }
            }
            Assert.Equal(names, models.Select(m => m.Name));
            Assert.All(models, m => Assert.True(device.existSafetySystem(new List<ModelID> { m })));
            Assert.True(device.existSafetySystem(models.Take(3).ToList()));
            // Three identical models form a cascade, while four do not, and neither does a curtain
            // followed by a dongle.
            Assert.False(device.existSafetySystem(models.Take(4).ToList()));
            Assert.False(device.existSafetySystem(new List<ModelID> { models[0], new SGDongleModelID() }));
        }
    }
}
