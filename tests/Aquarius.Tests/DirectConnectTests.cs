/*
 * Runs a MiraCal direct connect session from start to end over a named-pipe WCF host that the test
 * opens and registers in the Program container as the IDirectConnectServerV2. The session is
 * started without awaiting it. Once the activity passes validation, the host must report the
 * fixture's serial number and model. Finishing the activity ends the session, and a ping through
 * the host must then fail with a FaultException.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.DirectConnect;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.DirectConnect.v2;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    public class DirectConnectTests
    {
        [Fact]
        public async Task MiraCal_SessionServesTheVerifiedTitratorThroughTheHostUntilItIsEnded()
        {
            using (var program = new Program())
            using (var host = new MonoDirectConnectHost())
            {
                host.OpenWithoutMetadata();
                // Registered in the container before connecting and before the activity starts, so
                // the session is served through the host the test queries.
                program.Container.Inject(typeof(IDirectConnectServerV2), host);
                await program.ConnectAsync();
                var activity = await program.StartAsync<DirectConnect.DirectConnectMiraCalActivity>();

                // StartAsync runs for the whole session, so its task is kept and awaited only
                // after Finish.
                Task session = activity.StartAsync();

                // Waits up to fifteen seconds for validation to pass and reports the last state if
                // it does not.
                Assert.True(SpinWait.SpinUntil(() => activity.State == DirectConnectMiraCalState.PassedValidation, 15000), activity.State.ToString());
                var device = await host.GetConnectedDeviceObject();
                Assert.Equal(new[] { Program.SerialNumber, Program.Model }, new[] { device.SerialNumber, device.ModelName });
                activity.Finish();
                await session;
                // With the session ended, a ping through the host must come back as a fault.
                await Assert.ThrowsAsync<FaultException>(() => host.Ping());
            }
        }

        /// <summary>
        /// Mono's WCF lacks the metadata policy OpenHost sets: the host is opened without metadata and called as
        /// its dispatcher calls it.
        /// </summary>
        private class MonoDirectConnectHost : DirectConnectServiceProxyV2
        {
            public void OpenWithoutMetadata()
            {
                // A new GUID in each address keeps separate runs from sharing one pipe name.
                var address = new Uri("net.pipe://localhost/lars/test/aquarius/" + Guid.NewGuid().ToString("N"));
                // Passing this instance to the ServiceHost makes calls that arrive on the pipe
                // reach the same proxy object the test queries. _serviceHost is the field of the
                // base class.
                _serviceHost = new ServiceHost(this, address);
                // The binding runs without security, which is enough for a local pipe within one
                // test.
                _serviceHost.AddServiceEndpoint(typeof(IDirectConnectServiceV2), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), address);
                _serviceHost.Open();
            }
        }
    }
}
