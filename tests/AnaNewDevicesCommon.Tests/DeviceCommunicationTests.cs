/*
 * Checks EthernetDeviceCommunication against the instrument that InstrumentConnection runs over
 * loopback. The tests cover a property round trip, running a method and pulling its result file,
 * and the failures for a refused request and for a missing connection. xUnit creates a new
 * instance for each test, so every test gets its own InstrumentConnection through the field
 * initializer and the constructor, and Dispose tears it down afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.EthernetCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using ServiceInterface;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Tests
{
    public class DeviceCommunicationTests : IDisposable
    {
        private readonly InstrumentConnection _instrument = new InstrumentConnection();
        private readonly EthernetDeviceCommunication _communication;

        public DeviceCommunicationTests()
        {
            _communication = new EthernetDeviceCommunication(_instrument.Core);
        }

        public void Dispose()
        {
            _instrument.Dispose();
        }

        [Fact]
        public async Task PropertyIsWrittenAndReadInTheServiceSessionOfTheSignedInUser()
        {
            // Writing and then reading the same address shows the value reached the instrument;
            // the instrument also records which user opened the service session.
            await _communication.SetProperty(CancellationToken.None, "pump/speed", 25);

            Assert.Equal(25, await _communication.GetProperty(CancellationToken.None, "pump/speed"));
            Assert.Equal("Service Technician", _instrument.Instrument.ServiceUser);
            Assert.NotNull(_communication.SessionId);
        }

        [Fact]
        public async Task ResultRecordOfAMethodIsPulledWithAValidChecksum()
        {
            var produced = Path.GetTempFileName();
            PdkDbUtility.SavePdkDb(new pdkdb { resources = new object[] { new LarsIntStirrerRecord { method_id = "IntStirrer", overall_status = EAquariusStatus.eStatus_Passed } } }, produced);
            // Every method run returns one file named after the method, so running IntStirrer
            // yields IntStirrer.xml holding the bytes saved above.
            _instrument.Instrument.MethodWork = (name, comment) => new Dictionary<string, byte[]> { [name + ".xml"] = File.ReadAllBytes(produced) };

            var method = await _communication.ExecuteMethodAsync(CancellationToken.None, "IntStirrer", "");
            var done = new ManualResetEventSlim();
            // Completion is signalled through the method's event handler; the test waits at most
            // 10 seconds for MethodState.Done before pulling the results.
            method.RegisterEventHandler((sender, e) => { if (e.State == MethodState.Done) done.Set(); });
            Assert.True(done.Wait(10000));
            var pulled = Path.GetTempFileName();
            await _communication.PullFile(CancellationToken.None, DeviceFileSystem.Results, method.GetResults().Single().FileName, pulled);

            // The pulled copy must keep a valid checksum and still load as the one record that was
            // saved.
            Assert.True(PdkDbUtility.IsChecksumValid(pulled));
            var record = (LarsIntStirrerRecord)PdkDbUtility.LoadPdkDb(pulled).resources.Single();
            Assert.Equal(("IntStirrer", EAquariusStatus.eStatus_Passed), (record.method_id, record.overall_status));
            File.Delete(produced);
            File.Delete(pulled);
        }

        [Fact]
        public async Task DeviceErrorsAndAMissingConnectionFailTheCommand()
        {
            var refused = await Assert.ThrowsAsync<CommandFailedException>(() => _communication.GetProperty(CancellationToken.None, "no/such/property"));
            Assert.False(string.IsNullOrEmpty(refused.Message));

            var connection = _instrument.Core.Connection;
            // Taking the connection away must also end in CommandFailedException; it is put back
            // afterwards because Dispose calls Core.Connection.Dispose.
            _instrument.Core.Connection = null;
            await Assert.ThrowsAsync<CommandFailedException>(() => _communication.GetProperty(CancellationToken.None, "pump/speed"));
            _instrument.Core.Connection = connection;
        }
    }
}
