/*
 * Exercises ServiceInterface's Device against a ProtobufInstrument Instrument over loopback TCP.
 * The constructor gives the instrument one module and one property, has the Device connect on a
 * free port, then dials in with InstrumentLink and waits until the Device reports itself
 * connected. Every test therefore starts from a connected device, and the tests that need a
 * session open one first. The tests cover instrument info, session and service mode, method runs
 * with result files, file transfer, properties, backup and restore, and loss of the link.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Evteto;
using ProtobufInstrument;
using ServiceInterface.Proto;
using Xunit;

namespace ServiceInterface.Tests
{
    /// <summary>
    /// The device as the connectors use it ("prpc:host:port"), with a stand-in instrument that dials
    /// in over loopback.
    /// </summary>
    public sealed class DeviceOverIpTests : IDisposable
    {
        private readonly Instrument _instrument;
        private readonly Device _device = new Device();
        private readonly InstrumentLink _link;

        public DeviceOverIpTests()
        {
            var info = new MInstrumentInfo { InstrumentName = "Seven", InstrumentFamily = "Ana", InstrumentType = "S1", InstrumentInterface = "IP" };
            info.Modules.Add(new MModuleInfo { ModuleId = 3, ModuleName = "Pump", ModuleSerialNumber = "B123", ModuleVersionSw = "2.1", ModuleVersionHw = "A" });
            _instrument = new Instrument(info);
            // The value 10 is what RestoreBringsBackTheBackedUpConfiguration expects after the
            // restore.
            _instrument.Properties["pump/speed"] = new MProperty { ValueInt32 = 10 };

            // Binding port 0 lets the OS pick a free port; the listener is stopped so the Device
            // can use that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            _device.Connect("prpc:127.0.0.1:" + port, new ProtocolConfiguration());
            // The link dials only after IsEnabled, since it connects to the port the Device has
            // just opened.
            Assert.True(SpinWait.SpinUntil(() => _device.IsEnabled, 60000));
            _link = InstrumentLink.ConnectAsync(_instrument, "127.0.0.1", port).Result;
            Assert.True(SpinWait.SpinUntil(() => _device.IsConnected, 60000));
        }

        public void Dispose()
        {
            // Disconnect is called only while the device is still enabled; the link and the device
            // are disposed either way.
            if (_device.IsEnabled)
            {
                _device.Disconnect();
            }

            _link.Dispose();
            _device.Dispose();
        }

        [Fact]
        public void InstrumentInfoCarriesItsModules()
        {
            var info = _device.GetInstrumentInfo();

            Assert.Equal(new[] { "Seven", "Ana", "S1", "IP" }, new[] { info.Name, info.Family, info.Type, info.Interface });
            var module = Assert.Single(info.ModuleInfos);
            // Comparing tuples checks all five module fields in one assertion.
            Assert.Equal((3, "Pump", "B123", "2.1", "A"), (module.Id, module.Name, module.SerialNumber, module.SoftwareVersion, module.HardwareVersion));
        }

        [Fact]
        public void ServerKeyIsNotEmbeddedInTheAssembly()
        {
            // The resource names of the Device assembly must not include this one.
            Assert.DoesNotContain("ServiceInterface.Proto.server.key", typeof(Device).Assembly.GetManifestResourceNames());
        }

        [Fact]
        public void SessionTokenIsAcceptedForServiceMode()
        {
            _device.OpenSession();
            _device.EnterService("tech");
            // The service user name reaches the instrument through the session, and leaving
            // service and closing the session clear it on both sides.
            Assert.Equal("tech", _instrument.ServiceUser);

            _device.LeaveService();
            _device.CloseSession();

            Assert.Null(_instrument.ServiceUser);
            Assert.Null(_device.SessionToken);
        }

        [Fact]
        public void CallsThatNeedASessionFailWithoutOne()
        {
            // No OpenSession was called, so the method call fails before reaching the instrument.
            var error = Assert.Throws<InvalidOperationException>(() => _device.ExecuteMethod("Calibrate", ""));

            Assert.Equal("No session token", error.Message);
        }

        [Fact]
        public void MethodRunEndsDoneAndItsResultFileCanBePulled()
        {
            // Each run yields one file, <name>.xml, holding the comment as UTF-8; here that is
            // "Calibrate.xml" with "first run".
            _instrument.MethodWork = (name, comment) => new Dictionary<string, byte[]> { [name + ".xml"] = Encoding.UTF8.GetBytes(comment) };
            _device.OpenSession();
            var method = _device.ExecuteMethod("Calibrate", "first run");
            var done = new ManualResetEventSlim();
            method.RegisterEventHandler((sender, e) =>
            {
                if (e.State == MethodState.Done)
                {
                    done.Set();
                }
            });

            // The handler waits up to 10 s for the run to reach Done.
            Assert.True(done.Wait(10000));
            Assert.Equal(MethodError.NoError, method.GetError());
            var result = Assert.Single(method.GetResults());
            var local = Path.GetTempFileName();
            // The file name comes from the method's result list and is pulled from the Results
            // file system into a temporary file.
            _device.PullFile(DeviceFileSystem.Results, result.FileName, local);
            Assert.Equal("first run", File.ReadAllText(local));
            File.Delete(local);
            method.Cleanup();
        }

        [Fact]
        public void CancelledMethodEndsAborted()
        {
            // A 60 s run stays Running long enough for Cancel to land mid-run.
            _instrument.MethodDuration = 60000;
            _device.OpenSession();
            var method = _device.ExecuteMethod("Titrate", "");
            Assert.Equal(MethodState.Running, method.GetState());

            method.Cancel();

            // Cancel returns only once the method is Done, with the error Aborded.
            Assert.Equal(MethodState.Done, method.GetState());
            Assert.Equal(MethodError.Aborded, method.GetError());
        }

        [Fact]
        public void PushedFileIsListedPulledBackAndDeleted()
        {
            // 10000 bytes counting 0 to 255 and wrapping, so any byte lost or reordered in the
            // transfer changes the content.
            var content = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();
            var local = Path.GetTempFileName();
            File.WriteAllBytes(local, content);
            _device.OpenSession();

            _device.PushFile(DeviceFileSystem.Import, "method.bin", local);
            Assert.Contains("method.bin", _device.GetListOfFiles(DeviceFileSystem.Import));
            // Pulling overwrites the same temporary file, so the comparison reads what came back
            // from the device.
            _device.PullFile(DeviceFileSystem.Import, "method.bin", local);
            Assert.Equal(content, File.ReadAllBytes(local));
            _device.DeleteFile(DeviceFileSystem.Import, "method.bin");

            // Deleting the only pushed file leaves the Import list empty.
            Assert.Empty(_device.GetListOfFiles(DeviceFileSystem.Import));
            File.Delete(local);
        }

        [Fact]
        public void PropertyIsSetAndReadBackAndAnUnknownOneIsRefused()
        {
            _device.OpenSession();

            _device.SetProperty("pump/speed", 25);

            Assert.Equal(25, _device.GetProperty("pump/speed"));
            // The list holds only the single property the constructor defined.
            Assert.Equal(new[] { "pump/speed" }, _device.GetListOfProperties());
            Assert.Throws<InvalidOperationException>(() => _device.GetProperty("pump/unknown"));
        }

        [Fact]
        public void RestoreBringsBackTheBackedUpConfiguration()
        {
            _device.OpenSession();
            // The backup is taken while pump/speed is still 10; setting 99 afterwards is undone by
            // the restore.
            _device.InitiatBackup(DeviceFileSystem.Export, "config.bak");
            _device.SetProperty("pump/speed", 99);

            _device.FinalizeRestore(DeviceFileSystem.Export, "config.bak");

            Assert.Equal(10, _device.GetProperty("pump/speed"));
        }

        [Fact]
        public void LostInstrumentIsReportedAsDisconnected()
        {
            var reported = new ManualResetEventSlim();
            // Only a change of IsConnected to false counts as the report.
            _device.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Device.IsConnected) && !_device.IsConnected)
                {
                    reported.Set();
                }
            };

            // Disposing the link drops the TCP connection from the instrument side.
            _link.Dispose();

            Assert.True(reported.Wait(10000));
        }
    }
}
