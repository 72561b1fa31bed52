using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Core.DependencyInjection;
using PRIRONOR.Calralio.Core.DSM;
using PRIRONOR.Calralio.Core.Record;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using StructureMap;

// The core, the stand-in's fixed ports and the user's folders are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Checkweigher.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment laid out as the build lays it
    /// (Default.xml and Checkweigher.xml in Extension\Device with the checkweigher assembly, its connector in
    /// Extension\Connector), the DSM stand-in, and the checkweigher stand-in on loopback. The user's folders
    /// (application data: DSM's folder, the connection settings) are a temporary folder.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "CW1001";
        public const string Model = "Checkweigher";

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;

        public Program(string skill = "81000181")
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

            File.Copy(typeof(CheckweigherDevice).Assembly.Location, DeploymentInfo.DeviceClassPath + "PRIRONOR.Calralio.Checkweigher.dll");
            File.Copy(typeof(CheckweigherConnector).Assembly.Location, DeploymentInfo.ConnectorPath + "PRIRONOR.Calralio.Checkweigher.Connector.dll");

            Instrument = new global::Checkweigher.Instrument(SerialNumber, Model);
            Store = new DsmStore();
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = $@"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSet{skill}>True</SkillSet{skill}></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = Model, ModelType = "Checkweigher", CustomerId = "C1", CustomerName = "Food One", SystemName = "S1" });
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = new Uri($"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/DSM/Arm/V1/");
            listener.Stop();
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
        }

        public DeploymentInfo DeploymentInfo { get; }

        public global::Checkweigher.Instrument Instrument { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; }

        public Executor Executor { get; }

        /// <summary>
        /// The program's DSM folder, where DSM puts the files it downloads for the program.
        /// </summary>
        public string DsmFolder => Path.Combine(Store.LocalFolder, "LARS III");

        /// <summary>
        /// Started and bound to DSM, as the shell does on the Initialized state.
        /// </summary>
        public async Task StartAsync()
        {
            Core.Initialize(Container, new DsmService(ArmService), DeploymentInfo, new Type[0], Executor);
            await Core.BindToDsm();
        }

        /// <summary>
        /// The connect screen of the checkweigher's connector, as the shell's connect option opens it.
        /// </summary>
        public async Task<CheckweigherConnectorActivity> OpenConnectScreenAsync()
        {
            await StartAsync();
            return (CheckweigherConnectorActivity)await Executor.ActivateActivityAsync(typeof(CheckweigherConnector).FullName + "Activity", ActivationFlags.None);
        }

        /// <summary>
        /// Connected to the stand-in through the connect screen, with the host the user enters.
        /// </summary>
        public async Task ConnectAsync()
        {
            var connectScreen = await OpenConnectScreenAsync();
            connectScreen.Configuration.Host = "127.0.0.1";
            await connectScreen.Connect();
        }

        /// <summary>
        /// Starts the menu item of that activity, as the shell's menu does.
        /// </summary>
        public async Task<T> StartAsync<T>() where T : IActivity
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return (T)await Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity);
        }

        public void Dispose()
        {
            ArmService.Abort();
            _dsmServer.Dispose();
            Instrument.Dispose();
            Directory.Delete(_basePath, true);
        }
    }
}
