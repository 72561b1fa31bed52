/*
 * Checks the core's record, document and DirectConnect services against the DSM host that Program
 * sets up. The record test writes one record, waits for DSM to get a service event, and then
 * compares the raw file under application data with what FileStore reads back. The document test
 * puts an empty file into the ServiceLibrary partition and looks documents up by the names of
 * DeviceInfo parameters. The host test subclasses DirectConnectServiceProxyV2, opens it on a named
 * pipe without metadata, and switches a PingService in and out.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using PRIRONOR.Calralio.DirectConnect.v1;
using PRIRONOR.Calralio.DirectConnect.v2;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using Xunit;

namespace PRIRONOR.Calralio.Core.Tests
{
    public class ServiceTests
    {
        [Fact]
        public async Task Record_IsStoredEncryptedAndQueuedForDsmWithAServiceEvent()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var records = program.Container.GetInstance<IRecordService>();

                // The record is built in the order start, append, finish; the finish is what
                // stores it and queues it for DSM.
                records.StartRecord("Check");
                records.AppendPart(new NamedRecordPart("Result", new Result { Value = 3 }));
                records.FinishRecord("Check");

                // The event arrives asynchronously, so this polls at most 100 times at 50 ms each,
                // about 5 seconds, and stops as soon as an event appears.
                for (int i = 0; i < 100 && !program.Store.ServiceEvents.Any(); i++)
                {
                    await Task.Delay(50);
                }

                ServiceEvent serviceEvent = program.Store.ServiceEvents.Single();
                // C1 comes from the device record, SN1 from Program.SerialNumber and T1 from the
                // DSM user's TechnicianID.
                Assert.Equal(new[] { "C1", Program.SerialNumber, "T1" }, new[] { serviceEvent.CustomerId, serviceEvent.SerialNumber, serviceEvent.TechnicianId });
                // The prefix is 17 characters long, 8 + 1 + 7 + 1, so what remains is the bare
                // file name.
                string fileName = serviceEvent.File.Substring(@"Calralio\Records\".Length);
                // The raw file lies under the real ApplicationData folder, not under the temporary
                // base, which is why the finally block deletes it.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\DSM\LARS III\Records", fileName);
                try
                {
                    // The file name starts with the serial and the model joined by underscores,
                    // here "SN1_TD-1_".
                    Assert.StartsWith(Program.SerialNumber + "_" + Program.Model + "_", fileName);
                    Assert.True(program.Store.Files.ContainsKey(@"Records\" + fileName));
                    // The raw file does not contain the record's XML text, yet FileStore parses it
                    // as XML on the next line, so the content is turned back into XML on reading.
                    Assert.DoesNotContain("<Record", File.ReadAllText(path));
                    XElement record = XDocument.Parse(program.FileStore.ReadAllText(FileStorePartition.Records, fileName)).Root;
                    Assert.Equal("Check", record.Element("Header").Element("Type").Value);
                    Assert.Equal(Program.Model, record.Element("Header").Element("Model").Value);
                    // The Result part is written as a Result element with its Value property as a
                    // child, here 3.
                    Assert.Equal("3", record.Element("Result").Element("Value").Value);
                }
                finally
                {
                    File.Delete(path);
                }
            }
        }

        [Fact]
        public async Task Documents_AreFoundByTheDeviceInfoParameterInTheDsmFileDistribution()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var media = program.Container.GetInstance<IMediaManager>();
                // The file name is the UserManual parameter value "Manual_TD-1" plus "_en.pdf"; an
                // empty file is enough for the lookup.
                string folder = Path.Combine(program.FileStore.GetBasePath(FileStorePartition.ServiceLibrary), "LabTec");
                string document = Path.Combine(folder, "Manual_TD-1_en.pdf");
                Directory.CreateDirectory(folder);
                File.WriteAllText(document, "");
                Exception error = null;
                // Errors reach the test only as an ErrorEvent, so the exception is captured here.
                program.EventNotifier.Subscribe<ErrorEvent>(e => error = ((ErrorEvent)e).RelatedException);
                try
                {
                    Assert.True(media.IsDocumentAvailable("UserManual"));
                    // ServiceManual is not a parameter in DeviceClass, so no document can be found
                    // for it.
                    Assert.False(media.IsDocumentAvailable("ServiceManual"));

                    // Opening a missing document does not throw here; it raises an ErrorEvent,
                    // which the next line reads.
                    media.OpenDocument("ServiceManual");

                    Assert.Equal("No dsm file found", error.Message);
                }
                finally
                {
                    File.Delete(document);
                }
            }
        }

        [Fact]
        public async Task DirectConnectHost_PassesCallsToTheActiveService()
        {
            using (var host = new MonoDirectConnectHost())
            {
                host.OpenWithoutMetadata();
                // Before any service has started, a call faults with the message "1500".
                Assert.Equal("1500", (await Assert.ThrowsAsync<FaultException>(() => host.Ping())).Message);

                var service = new PingService();
                host.StartService(service);

                Assert.Equal("pong", (await host.Ping()).Command);
                // Only one service can be active at a time; a second start throws while the first
                // is still there.
                Assert.Throws<InvalidOperationException>(() => host.StartService(new PingService()));

                host.StopService(service);
                // After StopService the host has no active service, so Ping faults again.
                await Assert.ThrowsAsync<FaultException>(() => host.Ping());
            }
        }

        public class Result
        {
            public int Value { get; set; }
        }

        /// <summary>
        /// Mono's WCF has neither the metadata exporter's policy version that OpenHost sets nor a named
        /// pipe client, so the host is opened here without metadata, and the hosted instance is called as
        /// the host's dispatcher calls it.
        /// </summary>
        private class MonoDirectConnectHost : DirectConnectServiceProxyV2
        {
            public void OpenWithoutMetadata()
            {
                var address = new Uri("net.pipe://localhost/lars/test/directconnect/v2");
                // _serviceHost belongs to the base class, and this hosts this very instance, so
                // calls on the pipe reach the same object the test calls directly.
                _serviceHost = new ServiceHost(this, address);
                // The pipe endpoint uses no security and serves only IDirectConnectServiceV2.
                _serviceHost.AddServiceEndpoint(typeof(IDirectConnectServiceV2), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), address);
                _serviceHost.Open();
            }
        }

        private class PingService : IDirectConnectServiceV2
        {
            /// <summary>
            /// Only Ping gives an answer; every other member throws, because the test calls nothing
            /// else.
            /// </summary>
            public Task<PingReplyObject> Ping() => Task.FromResult(new PingReplyObject { Command = "pong" });

            public Task<ConnectedDeviceObject> GetConnectedDeviceObject() => throw new NotSupportedException();

            public Task<IndicationObject> GetIndicationObject() => throw new NotSupportedException();

            public Task<MiracalMessageReply> GetTestLoadConfiguration(MiracalConfigParam configurationObject) => throw new NotSupportedException();

            public Task<MiracalMessageReply> GetElectricalConfiguration(MiracalConfigParam configurationObject) => throw new NotSupportedException();

            public Task<TestOrderMessageReply> SendTestOrder(TestOrderMessage testOrder) => throw new NotSupportedException();

            public Task<MiracalMessageReply> DiscardTestOrder(SingleStringParam stringParam) => throw new NotSupportedException();

            public Task<MiracalMessageReply> GetTestResults(MiracalTestResultMessageInput inputParam) => throw new NotSupportedException();

            public Task<TestOrderMessageReply> SendTestOrderEx(TestOrderMessageEx testOrder) => throw new NotSupportedException();
        }
    }
}
