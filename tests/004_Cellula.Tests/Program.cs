using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Core.DependencyInjection;
using PRIRONOR.Calralio.Core.DSM;
using PRIRONOR.Calralio.Core.Record;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using ProtocolConfiguration = ServiceInterface.Proto.ProtocolConfiguration;
using StructureMap;

// The core, the user's folders and the tool's working folders are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment laid out as the build lays it
    /// (Default.xml and Cellula.xml with the Cellula assembly in Extension\Device, the shared assemblies in
    /// Extension\Shared, the connectors in Extension\Connector), the DSM stand-in, and the Cellula stand-in on a
    /// loopback port. Only the finding is done by the test's connector, which dials the stand-in at the port the
    /// test picked (the G5 connector listens on a fixed port, which its own tests use).
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "CE123456789";
        public const string Model = "Cellula";

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "cellula-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly StandInConnector _connector;

        public Program()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _basePath + "User");
            DeploymentInfo = new DeploymentInfo(_basePath);
            foreach (string folder in new[] { DeploymentInfo.DeviceClassPath, DeploymentInfo.SharedPath, DeploymentInfo.ConnectorPath, DeploymentInfo.ToolsPath })
            {
                Directory.CreateDirectory(folder);
            }

            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extension", "Device")))
            {
                File.Copy(file, DeploymentInfo.DeviceClassPath + Path.GetFileName(file));
            }

            var deviceClass = DeploymentInfo.DeviceClassPath + "Cellula.xml";
            File.WriteAllText(deviceClass, File.ReadAllText(deviceClass).Replace(
                typeof(Connectors.G5EthernetConnector.G5EthernetConnector).FullName, typeof(StandInConnector).FullName));

            Copy(typeof(HomeActivity.HomeActivity), DeploymentInfo.DeviceClassPath);
            Copy(typeof(WorkflowBase.Workflow.TestChapterType), DeploymentInfo.SharedPath);
            Copy(typeof(CommonBaseClasses.Data.ModuleType), DeploymentInfo.SharedPath);
            Copy(typeof(Connectors.G5EthernetConnector.G5EthernetConnector), DeploymentInfo.ConnectorPath);
            Copy(typeof(Connectors.SevenServiceUsbConnector.SevenServiceUsbConnector), DeploymentInfo.ConnectorPath);
            Copy(typeof(ServiceInterfaceConnection), DeploymentInfo.ConnectorPath);

            Instrument = new ProtobufInstrument.Cellula(Model, SerialNumber, "5.0.2");

            Store = new DsmStore();
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider><SignatureFile>ada-tech.png</SignatureFile></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><ServiceDocument119>True</ServiceDocument119><ServiceDocument120>True</ServiceDocument120></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = Model, ModelType = "Cell counter", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1" });

            var address = new Uri($"http://localhost:{FreePort()}/DSM/Arm/V1/");
            _dsmServer = new DsmServerHost(Store, address);
            ArmService = new ArmServiceClient();
            ArmService.Endpoint.Address = new EndpointAddress(address);

            // As Bootstrapper.RunInternal builds it.
            Container = new Container(new ApplicationTypeRegistry(DeploymentInfo, new Type[0]));
            Core = new Core.Core();
            var eventNotifier = new EventNotifier();
            Executor = new Executor(Core, eventNotifier);
            Container.Inject(typeof(IEventNotifier), eventNotifier);
            Container.Inject(typeof(ICore), Core);
            Container.Inject(typeof(ICoreManager), Core);
            Container.Inject(typeof(IActivityFactory), Core);
            Container.Inject(typeof(IArmService), ArmService);
            Container.Inject(typeof(IDsmService), new DsmService(ArmService));
            var fileStore = new DsmFileStore(ArmService);
            Container.Inject(typeof(IFileStore), fileStore);
            var recordService = new RecordService(Core);
            recordService.AddProcessor(new XmlRecordProcessor(Core, ArmService));
            Container.Inject(typeof(IRecordService), recordService);
            Container.Inject(typeof(IMediaManager), new MediaManager(Core, fileStore, eventNotifier));
            _connector = new StandInConnector(Instrument, Core);
        }

        public DeploymentInfo DeploymentInfo { get; }

        public ProtobufInstrument.Cellula Instrument { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; }

        public Executor Executor { get; }

        /// <summary>
        /// Started, bound to DSM and connected to the stand-in, as the shell does; the device is loaded through
        /// its device class and its home screen started.
        /// </summary>
        public async Task ConnectAsync()
        {
            Core.Initialize(Container, new DsmService(ArmService), DeploymentInfo, new Type[0], Executor);
            await Core.BindToDsm();
            await Core.ConnectAsync(CancellationToken.None, _connector);
        }

        /// <summary>
        /// Starts the menu item of that activity or executable, as the shell's menu does.
        /// </summary>
        public async Task<T> StartAsync<T>() where T : class
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return item.Class == "Executable"
                ? (T)(object)await Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity)
                : (T)(object)await Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity);
        }

        public void Dispose()
        {
            Core.Connection?.Dispose();
            _connector.Dispose();
            ArmService.Abort();
            _dsmServer.Dispose();
            Directory.Delete(_basePath, true);
        }

        private static void Copy(Type type, string folder)
        {
            File.Copy(type.Assembly.Location, folder + Path.GetFileName(type.Assembly.Location), true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Finds the stand-in as the G5 Ethernet connector finds an instrument: it opens the service endpoint (on
        /// a port of its own instead of the fixed one), lets the instrument dial in and identifies it from its
        /// instrument info.
        /// </summary>
        private sealed class StandInConnector : IConnector, IDisposable
        {
            private readonly ProtobufInstrument.Instrument _instrument;
            private readonly ICore _core;
            private readonly ServiceInterface.Device _device = new ServiceInterface.Device();
            private ProtobufInstrument.InstrumentLink _link;

            public StandInConnector(ProtobufInstrument.Instrument instrument, ICore core)
            {
                _instrument = instrument;
                _core = core;
            }

            public string Name => "Cellula stand-in";

            public string Description => Name;

            public bool RequiresConfiguration => false;

            public bool RequiresCommunicationForEnumeration => false;

            public IConfiguration Configuration => null;

            public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
            {
                var port = FreePort();
                _device.Connect("prpc:127.0.0.1:" + port, new ProtocolConfiguration());
                SpinWait.SpinUntil(() => _device.IsEnabled, 10000);
                _link = await ProtobufInstrument.InstrumentLink.ConnectAsync(_instrument, "127.0.0.1", port);
                SpinWait.SpinUntil(() => _device.IsConnected, 10000);
                var info = _device.GetInstrumentInfo();
                var identification = new DeviceIdentification { ModelName = info.Type, SerialNumber = info.ModuleInfos.First().SerialNumber };
                return new ServiceInterfaceConnection(identification, _device, _core);
            }

            public void Dispose()
            {
                try
                {
                    _link?.Dispose();
                }
                catch (AggregateException)
                {
                    // The link's reader ends cancelled when the tool closed the stream first.
                }

                _device.Dispose();
            }
        }
    }
}
