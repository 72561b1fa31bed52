/*
 * Exercises the ARM service client against a DSM server that runs in the same process. The fixture
 * fills a DsmStore with four devices spread over two customers, hosts it on a free loopback port
 * with its own temporary folder, and removes both on dispose. xUnit's class fixture shares one
 * server across the tests of ArmServiceClientTests. Each test constructor builds its own client
 * for the fixture's address. Data a test adds stays for the others, so every test uses devices no
 * other test writes to. A separate class calls a port with no server behind it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.DSM.Arm.V1;
using Xunit;

namespace PRIRONOR.Calralio.DSM.Tests
{
    /// <summary>
    /// The DSM stand-in on a free loopback port. The client is made as the program makes it and only its
    /// address is moved there, since other parts' tests may serve the default port at the same time.
    /// </summary>
    public sealed class DsmServerFixture : IDisposable
    {
        private readonly DsmServerHost _host;

        /// <summary>
        /// Port 0 makes the operating system choose an unused port. Stopping the listener right
        /// away releases the port for the server to bind.
        /// </summary>
        public static Uri FreeLoopbackAddress()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new Uri($"http://localhost:{port}/DSM/Arm/V1/");
        }

        public static IArmService ClientAt(Uri address)
        {
            var client = new ArmServiceClient();
            client.Endpoint.Address = new EndpointAddress(address);
            return client;
        }

        public DsmServerFixture()
        {
            // A GUID in the folder name gives every fixture its own folder under the temp path.
            Store = new DsmStore { LocalFolder = Path.Combine(Path.GetTempPath(), "DsmServerTests-" + Guid.NewGuid().ToString("N")) };
            // Device 1 is the only device with weighing configuration data. Capacity2 is left
            // unset, and a test reads it back as null.
            Store.Devices.Add(new Arm.V1.Device
            {
                Id = 1, SerialNumber = "B100", ModelType = "Titrator", ModelName = "T7", CustomerId = "C1", CustomerName = "Lab One",
                SystemName = "S1", DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" }
            });
            // Customer C1 owns devices of three model types and C2 owns one; the filtering and
            // fault tests rely on this split.
            Store.Devices.Add(new Arm.V1.Device { Id = 2, SerialNumber = "B200", ModelType = "Accessories", CustomerId = "C1" });
            Store.Devices.Add(new Arm.V1.Device { Id = 3, SerialNumber = "B300", ModelType = "Weighing", CustomerId = "C1" });
            Store.Devices.Add(new Arm.V1.Device { Id = 4, SerialNumber = "B400", ModelType = "Titrator", CustomerId = "C2" });
            Address = FreeLoopbackAddress();
            // The host is given this store, so what the client reads is the data filled in above.
            _host = new DsmServerHost(Store, Address);
        }

        public Uri Address { get; }

        public DsmStore Store { get; }

        public void Dispose()
        {
            _host.Dispose();
            // Checked first because Directory.Delete throws when the folder does not exist; true
            // deletes its contents as well.
            if (Directory.Exists(Store.LocalFolder))
            {
                Directory.Delete(Store.LocalFolder, true);
            }
        }
    }

    public class ArmServiceClientTests : IClassFixture<DsmServerFixture>
    {
        private readonly DsmServerFixture _dsm;
        private readonly IArmService _armService;

        public ArmServiceClientTests(DsmServerFixture dsm)
        {
            _dsm = dsm;
            _armService = DsmServerFixture.ClientAt(dsm.Address);
        }

        [Fact]
        public async Task DevicesOfACustomerAreThoseOfTheAskedModelTypes()
        {
            // Asking for two of C1's three model types leaves out B300 (Weighing), and B400 drops
            // out because it belongs to C2.
            Arm.V1.Device[] devices = await _armService.GetDevicesByCustomerIdAndModelTypesAsync("C1", new[] { "Titrator", "Accessories" }, false);

            // The serial numbers are sorted so the check does not depend on the order the service
            // returns them in.
            Assert.Equal(new[] { "B100", "B200" }, devices.Select(d => d.SerialNumber).OrderBy(s => s));
        }

        [Fact]
        public async Task DeviceByIdComesWithItsWeighingDataAndAnUnknownIdGivesNone()
        {
            Arm.V1.Device device = await _armService.GetDeviceByIdAsync(1);

            Assert.Equal("Lab One", device.CustomerName);
            Assert.Equal(0.0001m, device.DeviceConfigurationWeighingData.D1);
            Assert.Null(device.DeviceConfigurationWeighingData.Capacity2);
            // Id 0 matches no device, and the call returns null instead of a fault.
            Assert.Null(await _armService.GetDeviceByIdAsync(0));
        }

        [Fact]
        public async Task AServiceEventIsReadBackForItsDeviceOnly()
        {
            // The timestamp must come back equal after the round trip, so the service has to store
            // it at full precision.
            var serviceEvent = new ServiceEvent { EventName = "LARS", File = @"Calralio\Records\r1.xml", Result = true, TechnicianId = "T1", TimeStamp = DateTime.Now };

            await _armService.AddServiceEventAsync("C1", "B300", serviceEvent, true);

            ServiceEvent read = Assert.Single(await _armService.GetAllServiceEventsAsync("C1", "B300"));
            Assert.Equal(serviceEvent.File, read.File);
            Assert.Equal(serviceEvent.TimeStamp, read.TimeStamp);
            // B200 belongs to the same customer but has no events, so the events are selected by
            // serial number as well as by customer.
            Assert.Empty(await _armService.GetAllServiceEventsAsync("C1", "B200"));
        }

        [Fact]
        public async Task AFileInTheUploadQueueCanBeDownloadedAgain()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<Record />");
            try
            {
                await _armService.AddFileToUploadQueueAsync(ServiceTools.Calralio, file, "Records");
            }
            finally
            {
                // The local file is deleted as soon as it is queued, so the later download can
                // only come from the server's copy.
                File.Delete(file);
            }

            // The DSM path is the upload folder Records followed by the file name.
            string dsmPath = @"Records\" + Path.GetFileName(file);
            Assert.True(await _armService.DownloadSpecificFileAsync(ServiceTools.MasterTaskSwitch, dsmPath, dsmPath));
            // The downloaded copy lands under the store's local folder, inside a LARS III folder,
            // at the same relative path.
            Assert.Equal("<Record />", File.ReadAllText(Path.Combine(_dsm.Store.LocalFolder, "LARS III", "Records", Path.GetFileName(file))));
            // A missing file gives false instead of a fault.
            Assert.False(await _armService.DownloadSpecificFileAsync(ServiceTools.MasterTaskSwitch, @"Records\none.xml", @"Records\none.xml"));
        }

        [Fact]
        public async Task AModuleUnknownToTheCustomerIsAFault()
        {
            // B100 belongs to C1, so asking for it under C2 faults.
            await Assert.ThrowsAnyAsync<FaultException>(() => _armService.GetDeviceAsync("C2", "B100"));
        }
    }

    public class ArmServiceClientWithoutServerTests
    {
        [Fact]
        public async Task NoDsmRunningIsEndpointNotFound()
        {
            // Nothing listens on a freshly chosen free port, so the call cannot connect.
            IArmService armService = DsmServerFixture.ClientAt(DsmServerFixture.FreeLoopbackAddress());

            await Assert.ThrowsAsync<EndpointNotFoundException>(() => armService.GetDevicesAsync("B100"));
        }
    }
}
