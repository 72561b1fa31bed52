/*
 * Each test builds its own Program, which lays out a temporary deployment with the test device
 * family, hosts DSM on loopback and fills the container, then drives the Core and Executor the way
 * the shell does. Most tests first call ConnectAsync, which initializes the core, binds it to DSM
 * and connects the device offered by the TestPort, and then check the core state, the context, the
 * current activity, the serial taps or the running tools. Listener writes the serial traffic it
 * sees into one string, so a single assertion can check both its order and its direction.
 */
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using Xunit;

namespace PRIRONOR.Calralio.Core.Tests
{
    public class DeviceTests
    {
        [Fact]
        public async Task Connect_FindsTheDeviceLoadsItsDeviceClassAndStartsItsHomeActivity()
        {
            // The using block makes Dispose run even when an assertion fails, so the ARM client is
            // aborted, the DSM host stops and the temporary folder is deleted before the next test
            // builds its own.
            using (var program = new Program())
            {
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                // "TestDevices" is the Name in the DeviceClass XML that Program writes, so the
                // family was found through that file and not through Default.xml.
                Assert.Equal("TestDevices", program.Core.Context.DeviceInfo.Name);
                // C1 is the CustomerId of the only device record Program adds to the store, the
                // one with serial SN1, so the DSM lookup by serial found that record.
                Assert.Equal("C1", program.Core.Context.DsmDevice.DsmCustomer.Id);
                // The user has the skill of Check only.
                Assert.Equal(new[] { "Check" }, program.Core.Context.DeviceInfo.Groups.Single().Items.Select(item => item.DisplayName));
                // The family's Extension element names the test assembly that Program copies into
                // the device class folder, so the device object comes from that assembly.
                var device = Assert.IsType<TestDevice>(program.Core.Context.Device);
                // The serial is read back through the device over the connection, and it matches
                // the identification that ConnectAsync gives the TestPort.
                Assert.Equal(Program.SerialNumber, await device.GetSerialNumberAsync(CancellationToken.None));
                // The home activity starts once the device is connected.
                Assert.Equal(CoreState.Connected, Assert.IsType<HomeActivity>(program.Executor.CurrentActivity).StartedIn);
            }
        }

        [Fact]
        public async Task DeviceContainer_ServesTheSharedClassOfAnInterface_AndKeepsTheCoresServices()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var device = (TestDevice)program.Core.Context.Device;
                Assert.IsType<SharedTestService>(device.Service);
                // The device gets exactly the Core instance that Program injected as
                // IActivityFactory, so the device's container still serves the core's
                // registrations instead of building its own.
                Assert.Same(program.Core, device.ActivityFactory);
            }
        }

        [Fact]
        public async Task SerialInterfaceTap_SeesTheTrafficUntilTheConnectionIsLost()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var listener = new Listener();
                // After the connect, exactly one tap exists, because Program maps
                // ISerialInterfaceTap to SerialInterfaceTap and gives the tap service to the
                // container.
                program.TapService.Taps.Single().AttachListener(listener);

                await program.Core.Context.Device.GetSerialNumberAsync(CancellationToken.None);
                ((TestConnection)program.Core.Connection).Fail();

                // Listener adds " > " after each transmit and " < " after each receive, so this
                // string means "SN1" was sent first and "SN1" came back; nothing follows, because
                // Fail came after the read.
                Assert.Equal("SN1 > SN1 < ", listener.Traffic.ToString());
                // Once the connection is lost, the state drops to Disconnected and the tap is
                // removed, but the device object stays in the context for the reconnect.
                Assert.Equal(CoreState.Disconnected, program.Core.CoreState);
                Assert.Empty(program.TapService.Taps);
                Assert.IsType<TestDevice>(program.Core.Context.Device);

                // Reconnecting reuses the kept device, and it brings a new tap, which the Single
                // check below expects.
                await program.Core.ReconnectAsync(CancellationToken.None);

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Single(program.TapService.Taps);
            }
        }

        [Fact]
        public async Task UserActivity_RunsOverTheHomeActivityUntilCanceled()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                IActivity home = program.Executor.CurrentActivity;

                // The group holds a single item because Rights allows the Tests skill and denies
                // Adjustments, which leaves only Check; Enqueue places it over the home activity.
                IActivity check = await program.Executor.ActivateActivityAsync(
                    program.Core.Context.DeviceInfo.Groups.Single().Items.Single(), ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);

                Assert.IsType<CheckActivity>(check);
                Assert.Same(check, program.Executor.CurrentActivity);
                // CanCancel is true only while a user activity runs over the home activity; after
                // the cancel it is false again.
                Assert.True(program.Executor.CanCancel);

                await program.Executor.CancelAsync();

                Assert.Same(home, program.Executor.CurrentActivity);
                Assert.False(program.Executor.CanCancel);
            }
        }

        [Fact]
        public async Task OfflineDevice_ActivityThatNeedsTheDevice_AsksForAConnection()
        {
            using (var program = new Program())
            {
                // The core is started but never connected, then the device is loaded offline and
                // confirmed with the one DSM record for SN1.
                await program.StartAsync();
                program.Core.LoadDeviceOffline();
                await program.Core.ConfirmDeviceIdentification((await program.DsmService.GetDsmDevices(Program.SerialNumber)).Single());
                bool connectionRequired = false;
                // The subscription is made before the activation, so the event raised during the
                // failed activation is caught.
                program.EventNotifier.Subscribe<ConnectionRequiredEvent>(e => connectionRequired = true);

                await Assert.ThrowsAsync<ConnectionRequiredException>(() => program.Executor.ActivateActivityAsync(typeof(CheckActivity).FullName, ActivationFlags.IsUserActivity));

                Assert.Equal(CoreState.Disconnected, program.Core.CoreState);
                Assert.True(connectionRequired);
                // The failed activation leaves the home activity current and the state still
                // Disconnected.
                Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
            }
        }

        [Fact]
        public async Task Tool_StartsOnceAndStops()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // The family has one Tool element, so there is one ToolInfo, and its Type is the
                // key that both StartToolAsync and StopTool use.
                string tool = program.Core.Context.DeviceInfo.ToolInfos.Single().Type;

                await program.Core.StartToolAsync(tool);

                Assert.Equal(ToolState.Started, program.Core.RunningTools.Single().ToolState);
                // Starting a tool that is already running throws, and the first instance stays in
                // RunningTools.
                await Assert.ThrowsAsync<System.InvalidOperationException>(() => program.Core.StartToolAsync(tool));

                // The reference is taken before StopTool because stopping removes the tool from
                // RunningTools, and its state is checked afterwards.
                ITool started = program.Core.RunningTools.Single();
                program.Core.StopTool(tool);

                Assert.Empty(program.Core.RunningTools);
                Assert.Equal(ToolState.Stopped, started.ToolState);
            }
        }

        private class Listener : ISerialInterfaceTapListener
        {
            public StringBuilder Traffic { get; } = new StringBuilder();

            /// <summary>
            /// Only the first length bytes are decoded, so any unused part of the buffer is left
            /// out of the text.
            /// </summary>
            public void OnReceive(byte[] buffer, int length) => Traffic.Append(Encoding.ASCII.GetString(buffer, 0, length) + " < ");

            public void OnTransmit(byte[] buffer, int length) => Traffic.Append(Encoding.ASCII.GetString(buffer, 0, length) + " > ");
        }
    }
}
