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
using jalraRio;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioRs232Connector;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioUsbConnector;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Core.DependencyInjection;
using PRIRONOR.Calralio.Core.DSM;
using PRIRONOR.Calralio.Core.Record;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using SampleChanger;
using StructureMap;

// The core, the instrument library's connection and the user's folders are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: the shipped device class files in
    /// Extension\Device with the sample changer's assembly, its connector assembly in Extension\Connector, the
    /// DSM stand-in, and the sample changer stand-in on the instrument library's simulation link. The RS232
    /// connector finds its ports with Windows hardware queries, which Mono lacks; the device class file names
    /// the simulation connector below in its place, which connects the same library over the simulation link.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "B40123";
        public const string Model = "DrabeBex Pro";

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;

        /// <summary>
        /// Mono has no WPF: the views fail to load the first time the device registry asks about them; they are
        /// asked about once here, as in the other device tests.
        /// </summary>
        static Program()
        {
            foreach (var assembly in new[] { typeof(DrabeBexCommunication).Assembly, typeof(JalraRioRs232Device).Assembly, typeof(Program).Assembly })
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(type => type != null).ToArray();
                }

                foreach (var type in types)
                {
                    try
                    {
                        typeof(IActivity).IsAssignableFrom(type);
                    }
                    catch (TypeLoadException)
                    {
                    }
                }
            }
        }

        public Program()
        {
            Instrument = new SampleChangerInstrument();
            Environment.SetEnvironmentVariable("DEVICEADAPTER_SIMULATION_PORT", Instrument.Port.ToString());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _basePath + "User");
            // A Pro with both towers and arms, a rack drive and a rack, no option boards.
            Instrument.Store("SerialNumber", new uint[0], SerialNumber.Select(c => (uint)c).ToArray());
            Instrument.Store("DeviceType", new uint[0], (uint)EModernTimes_DevicePlatform.DrabeBex, 0, (uint)EModernTimes_DeviceType.Pro);
            Instrument.Store("SoftwareVersion", new uint[0], 2, 5, 0, 5600);
            Instrument.Store("TowerType", new uint[] { 0 }, 1, 1, 0);
            Instrument.Store("TowerType", new uint[] { 1 }, 1, 1, 0);

            DeploymentInfo = new DeploymentInfo(_basePath);
            foreach (string folder in new[] { DeploymentInfo.DeviceClassPath, DeploymentInfo.SharedPath, DeploymentInfo.ConnectorPath, DeploymentInfo.ToolsPath })
            {
                Directory.CreateDirectory(folder);
            }
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extension", "Device");
            File.Copy(Path.Combine(shipped, "Default.xml"), DeploymentInfo.DeviceClassPath + "Default.xml");
            File.WriteAllText(DeploymentInfo.DeviceClassPath + "DrabeBex.xml", File.ReadAllText(Path.Combine(shipped, "DrabeBex.xml"))
                .Replace(typeof(JalraRioRs232Connector).FullName, typeof(SimulationConnector).FullName));
            foreach (var assembly in new[] { typeof(DrabeBexCommunication).Assembly, typeof(JalraRioRs232Device).Assembly, typeof(Program).Assembly })
            {
                string folder = assembly == typeof(DrabeBexCommunication).Assembly ? DeploymentInfo.DeviceClassPath : DeploymentInfo.ConnectorPath;
                File.Copy(assembly.Location, folder + Path.GetFileName(assembly.Location));
            }

            Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetTitration>True</SkillSetTitration><ServiceDocument116>True</ServiceDocument116></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = Model, ModelType = "DrabeBex", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1" });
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
            Executor = new global::PRIRONOR.Calralio.Core.Executor(Core, eventNotifier);
            Container.Inject(typeof(IEventNotifier), eventNotifier);
            Container.Inject(typeof(ICore), Core);
            Container.Inject(typeof(ICoreManager), Core);
            Container.Inject(typeof(IActivityFactory), Core);
            Container.Inject(typeof(IArmService), ArmService);
            Container.Inject(typeof(IDsmService), new DsmService(ArmService));
            var fileStore = new DsmFileStore(ArmService);
            Container.Inject(typeof(IFileStore), fileStore);
            RecordService = new RecordService(Core);
            RecordService.AddProcessor(new XmlRecordProcessor(Core, ArmService));
            Container.Inject(typeof(IRecordService), RecordService);
            Container.Inject(typeof(IMediaManager), new MediaManager(Core, fileStore, eventNotifier));
        }

        public SampleChangerInstrument Instrument { get; }

        public DeploymentInfo DeploymentInfo { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; }

        public global::PRIRONOR.Calralio.Core.Executor Executor { get; }

        public RecordService RecordService { get; }

        public CJalraRio JalraRio => ((JalraRioUsbConnection)Core.Connection).GetJalraRio();

        /// <summary>
        /// Started, bound to DSM and connected to the stand-in; the home screen (the default item) has been
        /// activated.
        /// </summary>
        public async Task ConnectAsync()
        {
            Core.Initialize(Container, new DsmService(ArmService), DeploymentInfo, new Type[0], Executor);
            await Core.BindToDsm();
            await Core.ConnectAsync(CancellationToken.None);
        }

        /// <summary>
        /// Starts the menu item of that activity, as the shell's menu does.
        /// </summary>
        public async Task<T> StartAsync<T>() where T : IActivity
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return (T)await Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity);
        }

        /// <summary>
        /// From now on the view model of each screen is made as the shell makes it: when the executor's current activity
        /// changes, once per activity (the shell's view model locator keeps them so).
        /// </summary>
        public Dictionary<IModel, IViewModel> MakeScreens()
        {
            var screens = new Dictionary<IModel, IViewModel>();
            Executor.PropertyChanged += (sender, e) =>
            {
                var activity = Executor.CurrentActivity;
                if (e.PropertyName == nameof(Executor.CurrentActivity) && activity != null && !screens.ContainsKey(activity))
                {
                    screens.Add(activity, Core.RetrieveInstance<IViewModel>(activity.GetType().FullName + "ViewModel", "activity", activity));
                }
            };
            return screens;
        }

        public void Dispose()
        {
            try
            {
                Core.Connection?.CloseAsync(CancellationToken.None).Wait(5000);
            }
            catch (Exception)
            {
            }
            ArmService.Abort();
            _dsmServer.Dispose();
            Instrument.Dispose();
            Directory.Delete(_basePath, true);
        }
    }

    /// <summary>
    /// Connects the instrument library over its simulation link and names the model as the RS232 connector does
    /// (platform and device type).
    /// </summary>
    public class SimulationConnector : IConnector
    {
        public string Name => "Simulation";

        public string Description => string.Empty;

        public bool RequiresConfiguration => false;

        public bool RequiresCommunicationForEnumeration => false;

        public IConfiguration Configuration => null;

        public Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            return Task.Run(() =>
            {
                var jalraRio = new CJalraRio();
                if (!jalraRio.connectSim())
                {
                    return null;
                }
                var info = jalraRio.getInstrumentInfo();
                var identification = new DeviceIdentification { ModelName = info.devicePlatform + " " + info.deviceType.GetDescription(), SerialNumber = info.serialNumber };
                return (IConnection)new JalraRioUsbConnection(identification, jalraRio);
            }, cancellationToken);
        }
    }
}
