/*
 * For each test, builds what the bootstrapper would build, without the views: a temporary folder
 * holding a deployment, a DSM host on a loopback port, an ARM client aimed at that host, and a
 * StructureMap container with the core's services injected. The constructor works in order: first
 * the folders and files, then the store and the host, then the registrations. Afterwards
 * Initialize, StartAsync and ConnectAsync each build on the step before. The constructor flags
 * leave out Default.xml or the connector copy, and programFolder points the deployment at an
 * existing layout instead. Dispose aborts the client, stops the host and deletes the folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Core.DependencyInjection;
using PRIRONOR.Calralio.Core.DSM;
using PRIRONOR.Calralio.Core.Record;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using StructureMap;

namespace PRIRONOR.Calralio.Core.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment laid out like the build's
    /// (Extension\Device with the shipped Default.xml and the test device class, the test assembly as
    /// connector and device extension), the DSM stand-in on a free loopback port, and the container.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        /// <summary>
        /// Both values must match the DSM device record and the DeviceModel Name in DeviceClass for
        /// the device to be identified.
        /// </summary>
        public const string SerialNumber = "SN1";
        public const string Model = "TD-1";

        /// <summary>
        /// The "N" form of a Guid is 32 hex digits, which gives each instance its own folder; the
        /// trailing separator lets the paths below be built by plain concatenation.
        /// </summary>
        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;

        /// <param name="programFolder">The folder LARSIII.exe starts in, as the build lays it out; null for the test family's deployment.</param>
        public Program(bool withDefault = true, bool withConnectors = true, string programFolder = null)
        {
            // The folder is created even when programFolder is given, because the DSM LocalFolder
            // lives under it and Dispose deletes it.
            Directory.CreateDirectory(_basePath);
            DeploymentInfo = new DeploymentInfo(programFolder ?? _basePath);
            // The layout is built only for the test family; a given programFolder is used as it
            // is.
            if (programFolder == null)
            {
                foreach (string folder in new[] { DeploymentInfo.DeviceClassPath, DeploymentInfo.SharedPath, DeploymentInfo.ConnectorPath, DeploymentInfo.ToolsPath })
                {
                    Directory.CreateDirectory(folder);
                }

                // With withDefault false, TestDevices.xml is the only family description in the
                // folder.
                if (withDefault)
                {
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extension", "Device", "Default.xml"), DeploymentInfo.DeviceClassPath + "Default.xml");
                }

                string extension = typeof(Program).Assembly.GetName().Name;
                // $(Extension) becomes the test assembly's name, and the next line copies that
                // assembly under the same name, so the family's Extension Type finds its file.
                File.WriteAllText(DeploymentInfo.DeviceClassPath + "TestDevices.xml", DeviceClass.Replace("$(Extension)", extension));
                File.Copy(typeof(Program).Assembly.Location, DeploymentInfo.DeviceClassPath + extension + ".dll");
                if (withConnectors)
                {
                    // The same assembly serves as connector assembly too; it holds both connector
                    // types that DeviceClass lists. With withConnectors false, no connector
                    // assembly is present.
                    File.Copy(typeof(Program).Assembly.Location, DeploymentInfo.ConnectorPath + extension + ".dll");
                }
            }

            // LocalFolder lies under the base path, so whatever DSM stores for the program is
            // deleted in Dispose.
            Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            // Rights grants SkillSetTests and denies SkillSetAdjustments, so of the two grouped
            // items only Check, whose Skill is Tests, is offered.
            Store.RightsManagementData["T1"] = Rights;
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = Model, ModelType = "Test", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1" });
            // Port 0 lets the system pick a free loopback port; the listener is stopped again so
            // the DSM host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = new Uri($"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/DSM/Arm/V1/");
            listener.Stop();
            _dsmServer = new DsmServerHost(Store, address);
            ArmService = new ArmServiceClient();
            // The client sends its calls to the same address the host listens on.
            ArmService.Endpoint.Address = new EndpointAddress(address);

            // As Bootstrapper.RunInternal builds it.
            Container = new Container(new ApplicationTypeRegistry(DeploymentInfo, new Type[0]));
            Core = new Core();
            EventNotifier = new EventNotifier();
            Executor = new Executor(Core, EventNotifier);
            DsmService = new DsmService(ArmService);
            Container.Inject(typeof(IEventNotifier), EventNotifier);
            // The tap service is made here and kept as a property, so tests can read its Taps
            // list.
            TapService = new SerialTapService(Core);
            Container.Inject(typeof(ISerialInterfaceTapService), TapService);
            // The container resolves ISerialInterfaceTap as the concrete SerialInterfaceTap.
            Container.Configure(expression => { expression.For<ISerialInterfaceTap>().Use<SerialInterfaceTap>(); });
            // The one Core is registered under three interfaces; DeviceTests checks that a device
            // gets this same instance as IActivityFactory.
            Container.Inject(typeof(ICore), Core);
            Container.Inject(typeof(ICoreManager), Core);
            Container.Inject(typeof(IActivityFactory), Core);
            Container.Inject(typeof(IArmService), ArmService);
            Container.Inject(typeof(IDsmService), DsmService);
            Container.Inject(typeof(IDriverManager), new DriverManager(Core));
            // FileStore is kept so tests can read stored records and find the base path of a
            // partition.
            FileStore = new DsmFileStore(ArmService);
            Container.Inject(typeof(IFileStore), FileStore);
            var recordService = new RecordService(Core);
            recordService.AddProcessor(new XmlRecordProcessor(Core, ArmService));
            Container.Inject(typeof(IRecordService), recordService);
            Container.Inject(typeof(IMediaManager), new MediaManager(Core, FileStore, EventNotifier));
            // The TestPort instance is registered under its own type, so anything that resolves
            // TestPort gets the port whose Device ConnectAsync sets.
            Container.Inject(Port);
        }

        /// <summary>
        /// The test family: one model, the home activity as default item, two grouped items of which the
        /// user's skills allow one, a tool, a document parameter and two connectors.
        /// </summary>
        private const string DeviceClass = @"<?xml version=""1.0"" encoding=""utf-8""?>
<DeviceInfo>
  <Name>TestDevices</Name>
  <Extension><Type>$(Extension)</Type></Extension>
  <Connector><Type>PRIRONOR.Calralio.Core.Tests.TestConnector</Type></Connector>
  <Connector><Type>PRIRONOR.Calralio.Core.Tests.TestLanConnector</Type><Parameter Name=""Port"" Value=""8001"" /></Connector>
  <DeviceModel><Name>TD-1</Name></DeviceModel>
  <DefaultItem><Class>Activity</Class><Type>PRIRONOR.Calralio.Core.Tests.HomeActivity</Type><DisplayName>Home</DisplayName></DefaultItem>
  <Group>
    <DisplayName>Tests</DisplayName>
    <Item><Class>Activity</Class><Type>PRIRONOR.Calralio.Core.Tests.CheckActivity</Type><DisplayName>Check</DisplayName><Skill>Tests</Skill></Item>
    <Item><Class>Activity</Class><Type>PRIRONOR.Calralio.Core.Tests.AdjustActivity</Type><DisplayName>Adjust</DisplayName><Skill>Adjustments</Skill></Item>
  </Group>
  <Tool><Type>PRIRONOR.Calralio.Core.Tests.TestTool</Type><DisplayName>Tool</DisplayName></Tool>
  <Parameter Name=""UserManual"" Value=""Manual_TD-1"" />
</DeviceInfo>";

        /// <summary>
        /// Skill names map to SkillSet elements: the Skill value "Tests" is looked up as
        /// SkillSetTests.
        /// </summary>
        private const string Rights = @"<DRM>
  <UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails>
  <ApplicationSettings><Application Name=""Lars III"">
    <View1 Name=""Skill Sets""><SkillSetTests>True</SkillSetTests><SkillSetAdjustments>False</SkillSetAdjustments></View1>
  </Application></ApplicationSettings>
</DRM>";

        public DeploymentInfo DeploymentInfo { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public Container Container { get; }

        public Core Core { get; }

        public EventNotifier EventNotifier { get; }

        public Executor Executor { get; }

        public DsmService DsmService { get; }

        public SerialTapService TapService { get; }

        public DsmFileStore FileStore { get; }

        /// <summary>
        /// The initializer runs before the constructor body, so Port already exists when the
        /// constructor injects it.
        /// </summary>
        public TestPort Port { get; } = new TestPort();

        /// <summary>
        /// This initializes without binding to DSM, for tests that stop before the bind.
        /// </summary>
        public void Initialize()
        {
            Core.Initialize(Container, DsmService, DeploymentInfo, new Type[0], Executor);
        }

        /// <summary>
        /// Initialized and bound to DSM, as the shell does on the Initialized state.
        /// </summary>
        public async Task StartAsync()
        {
            Initialize();
            // The bind follows Initialize; it needs the DSM service that Initialize hands to the
            // core.
            await Core.BindToDsm();
        }

        /// <summary>
        /// Started, with the test device attached and connected.
        /// </summary>
        public async Task ConnectAsync()
        {
            // The device is placed on the port before the core starts, and its model and serial
            // match the DSM record, so the connect finds and identifies it.
            Port.Device = new DeviceIdentification { ModelName = Model, SerialNumber = SerialNumber };
            await StartAsync();
            await Core.ConnectAsync(CancellationToken.None);
        }

        public void Dispose()
        {
            // The client is aborted before the host stops, and the folder is deleted last, once
            // nothing uses it.
            ArmService.Abort();
            _dsmServer.Dispose();
            Directory.Delete(_basePath, true);
        }
    }
}
