/*
 * Tests the core's start through the Program harness. Initialize alone takes the core from
 * Uninitialized to Initialized: it reads the default device info, orders the connectors and
 * decides which models are supported. StartAsync goes on to Ready with a DSM session. Each test
 * builds its own Program in a using block, so it is disposed before the next test starts. The
 * failing cases check that a step that throws leaves the core in the state it had before that
 * step.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM;
using Xunit;

// The core, the localization and the record folders are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Core.Tests
{
    public class StartTests
    {
        [Fact]
        public void Initialize_ReadsTheDeviceClassesFindsTheConnectorsAndChoosesTheDefault()
        {
            using (var program = new Program())
            {
                program.Initialize();

                Assert.Equal(CoreState.Initialized, program.Core.CoreState);
                Assert.Equal("Default", program.Core.DefaultDeviceInfo.Name);
                // The default device has exactly one connector info, and its ServiceIp parameter
                // is empty; Single() fails the test if there are more.
                Assert.Equal("", program.Core.DefaultDeviceInfo.ConnectorInfos.Single().GetParameter("ServiceIp"));
                Assert.Equal("PRIRONOR.Calralio.Shell.ConnectActivity", program.Core.DefaultDeviceInfo.Groups.Single().Items.Single().Type);
                // Connectors that can enumerate without talking to a device come first.
                Assert.Equal(new[] { typeof(TestConnector), typeof(TestLanConnector) }, program.Core.Connectors.Select(c => c.GetType()));
                // Both services are made with an empty serial number, so only the model name
                // decides support: Program.Model is supported and XS-9 is not.
                Assert.True(program.Core.IsSupportedDevice(program.DsmService.CreateDsmServiceFromModelNameAndSerialNr(Program.Model, "")));
                Assert.False(program.Core.IsSupportedDevice(program.DsmService.CreateDsmServiceFromModelNameAndSerialNr("XS-9", "")));
            }
        }

        /// <summary>
        /// Each row removes one of the two prerequisites. Without connectors, the message comes
        /// from the connector sorting step failing on an empty list, not from a check of its own.
        /// </summary>
        [Theory]
        [InlineData(false, true, "No default device info found.")]
        [InlineData(true, false, "Collection to sort cannot be empty.")]
        public void Initialize_WithoutDefaultDeviceInfoOrConnectors_Fails(bool withDefault, bool withConnectors, string message)
        {
            using (var program = new Program(withDefault, withConnectors))
            {
                var exception = Assert.ThrowsAny<Exception>(() => program.Initialize());

                Assert.Equal(message, exception.Message);
                // A failed Initialize must leave the core Uninitialized, not part way into
                // Initialized.
                Assert.Equal(CoreState.Uninitialized, program.Core.CoreState);
            }
        }

        [Fact]
        public async Task BindToDsm_OpensTheUsersSessionWithTheSkillsOfItsRights()
        {
            using (var program = new Program())
            {
                await program.StartAsync();

                Assert.Equal(CoreState.Ready, program.Core.CoreState);
                IDsmUser user = program.Core.Session.User;
                // The four values are compared as one array, so a mismatch shows them all
                // together.
                Assert.Equal(new[] { "Ada Tech", "T1", "Service One", "5.1" }, new[] { user.DisplayName, user.TechnicianId, user.ServiceProvider, program.Core.Session.DsmVersion });
                Assert.Equal(new[] { "Tests" }, user.Skills);
                // The container hands out the core's own session instance, so classes that resolve
                // IDsmSession share it.
                Assert.Same(program.Core.Session, program.Container.GetInstance<IDsmSession>());
                IDsmDevice device = (await program.DsmService.GetDsmDevices(Program.SerialNumber)).Single();
                Assert.Equal(new[] { Program.Model, "C1", "Lab One" }, new[] { device.ModelName, device.DsmCustomer.Id, device.DsmCustomer.Name });
            }
        }

        [Fact]
        public async Task BindToDsm_WithoutSkillsForTheProgram_Fails()
        {
            using (var program = new Program())
            {
                // T1's rights data is replaced, before Initialize, by a document with only a
                // default service provider, so the user has no skills for the program.
                program.Store.RightsManagementData["T1"] = "<DRM><UserDetails><DefaultServiceProvider>S</DefaultServiceProvider></UserDetails></DRM>";
                program.Initialize();

                await Assert.ThrowsAsync<DsmSkillSetException>(() => program.Core.BindToDsm());
                // Initialize succeeded, so the failed bind leaves the state at Initialized instead
                // of moving to Ready.
                Assert.Equal(CoreState.Initialized, program.Core.CoreState);
            }
        }
    }
}
