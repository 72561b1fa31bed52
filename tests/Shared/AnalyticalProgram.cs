using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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

// The core, the user's folders, the tool's working folders and the instrument are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Tests.Harness
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views, as the analytical families' tests build it: a
    /// deployment laid out as the build lays it (the device class files of the test output with the family's
    /// assemblies in Extension\Device, the shared assemblies in Extension\Shared, the connectors in
    /// Extension\Connector), the DSM stand-in, and the family's instrument stand-in on loopback, reached through the
    /// <see cref="Connector"/> the family's program sets. The user's folders (application data) are a folder of the run.
    /// </summary>
    internal abstract class AnalyticalProgram<TInstrument> : IDisposable where TInstrument : ProtobufInstrument.Instrument
    {
        private readonly DsmServerHost _dsmServer;

        static AnalyticalProgram()
        {
            // The instrument stand-in shares the pool with the endpoint, which blocks pool threads while it waits for
            // the instrument and drops a session whose reader has not started within a second; threads at hand from
            // the start keep a loaded machine from starving them.
            ThreadPool.SetMinThreads(64, 64);
        }

        /// <param name="name">The start of the name of the run's folder in the temporary folder.</param>
        /// <param name="instrument">The instrument stand-in.</param>
        /// <param name="devices">Types of the family's assemblies, for Extension\Device.</param>
        /// <param name="shared">Types of the shared assemblies, for Extension\Shared.</param>
        /// <param name="connectors">Types of the connector assemblies, for Extension\Connector; null for the Extension\Connector
        /// folder the build lays out beside the program (the test assembly's LarsOutputPath metadata names the program's folder).</param>
        protected AnalyticalProgram(string name, TInstrument instrument, IEnumerable<Type> devices, IEnumerable<Type> shared, IEnumerable<Type> connectors)
        {
            BasePath = Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", BasePath + "User");
            DeploymentInfo = new DeploymentInfo(BasePath);
            foreach (string folder in new[] { DeploymentInfo.DeviceClassPath, DeploymentInfo.SharedPath, DeploymentInfo.ConnectorPath, DeploymentInfo.ToolsPath })
            {
                Directory.CreateDirectory(folder);
            }

            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extension", "Device"), DeploymentInfo.DeviceClassPath);
            Deploy(devices, DeploymentInfo.DeviceClassPath);
            Deploy(shared, DeploymentInfo.SharedPath);
            if (connectors == null)
            {
                string shipped = Path.Combine(GetType().Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "LarsOutputPath").Value, "Extension", "Connector");

                // An assembly is loaded once a process: from the shipped folder, not from the first run's, it keeps the
                // files it reads beside it (jalraRio's) after that run's folder is gone.
                foreach (string file in Directory.GetFiles(shipped, "*.dll"))
                {
                    try
                    {
                        Assembly.LoadFrom(file);
                    }
                    catch (BadImageFormatException)
                    {
                        // A native library.
                    }
                }

                Copy(shipped, DeploymentInfo.ConnectorPath);
            }
            else
            {
                Deploy(connectors, DeploymentInfo.ConnectorPath);
            }

            Instrument = instrument;
            Store = new DsmStore();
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
            Container.Inject(typeof(ISerialInterfaceTapService), new SerialTapService(Core));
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

        public TInstrument Instrument { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; }

        public Executor Executor { get; }

        /// <summary>
        /// The run's folder, deleted at the end.
        /// </summary>
        protected string BasePath { get; }

        /// <summary>
        /// The connector that finds the instrument stand-in; disposed at the end.
        /// </summary>
        protected IConnector Connector { get; set; }

        /// <summary>
        /// How the menu's picks are activated: as the shell's menu activates them, waiting for a running switch (the
        /// home screen reading its data again after a screen ended) instead of being refused.
        /// </summary>
        protected ActivationFlags Activation { get; set; } = ActivationFlags.IsUserActivity | ActivationFlags.Enqueue;

        /// <summary>
        /// Whether the end cancels the executor's screens and closes the connection, as the shell's disconnect does,
        /// before the connection is dropped.
        /// </summary>
        protected bool CloseOnDispose { get; set; }

        /// <summary>
        /// Started, bound to DSM and connected to the stand-in through <see cref="Connector"/>, as the shell's connect
        /// does; the device is loaded through its device class and its home screen started.
        /// </summary>
        public async Task ConnectAsync()
        {
            Core.Initialize(Container, new DsmService(ArmService), DeploymentInfo, new Type[0], Executor);
            await Core.BindToDsm();
            await Core.ConnectAsync(CancellationToken.None, Connector);
        }

        /// <summary>
        /// Starts the menu item of that activity or executable, as the shell's menu does.
        /// </summary>
        public Task<T> StartAsync<T>() where T : class
        {
            return StartAsync<T>(typeof(T));
        }

        /// <summary>
        /// From now on the view model of each screen is made as the shell makes it: when the executor's current activity
        /// changes, once per activity.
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

        /// <summary>
        /// Starts the menu item of the type given, as the shell's menu does.
        /// </summary>
        protected async Task<T> StartAsync<T>(Type type) where T : class
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == type.FullName);
            return item.Class == "Executable"
                ? (T)(object)await Executor.ActivateExecutableAsync(item, Activation)
                : (T)(object)await Executor.ActivateActivityAsync(item, Activation);
        }

        /// <summary>
        /// A technician's pause between a run's result showing and the next run started on the same executor: a
        /// second, twenty times the 50 ms at which the executors poll a run, so even under the run's own load. The
        /// result shows while the run's poller is still in its last wait; a run started before that wait ends clears
        /// the stop flag the poller shares, and the old poller polls on beside the new run's and reads its results too.
        /// </summary>
        public static Task ReadTheResultAsync()
        {
            return Task.Delay(1000);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (CloseOnDispose)
            {
                Executor.CancelAsync(CancelationMode.CancelSticky, true).Wait(10000);
                Core.Connection?.CloseAsync(CancellationToken.None).Wait(10000);
            }

            Core.Connection?.Dispose();
            ((IDisposable)Connector).Dispose();
            ArmService.Abort();
            _dsmServer.Dispose();
            Directory.Delete(BasePath, true);
        }

        /// <summary>
        /// Mono has no WPF: a view fails to load the first time the device registry asks about it and is then taken
        /// as a type of no interface. The first device load of the run would fail on it, so a family's program asks
        /// about the types of the assemblies of these types once, before that load.
        /// </summary>
        protected static void WarmUp(params Type[] assemblyTypes)
        {
            foreach (var assembly in assemblyTypes.Select(t => t.Assembly))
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

        /// <summary>
        /// The signed-in DSM user, with the skill sets its rights management data give and the user details besides
        /// the service provider.
        /// </summary>
        protected void SignIn(string skills, string userDetails = "")
        {
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider>" + userDetails + @"</UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets"">" + skills + "</View1></Application></ApplicationSettings></DRM>";
        }

        /// <summary>
        /// A device of the customer in DSM, numbered from 7 on.
        /// </summary>
        protected void AddDevice(string serialNumber, string model, string modelType)
        {
            Store.Devices.Add(new Device { Id = Store.Devices.Count + 7, SerialNumber = serialNumber, ModelName = model, ModelType = modelType, CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1" });
        }

        private static void Copy(string from, string folder)
        {
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, folder + Path.GetFileName(file));
            }
        }

        private static void Deploy(IEnumerable<Type> types, string folder)
        {
            foreach (var type in types)
            {
                File.Copy(type.Assembly.Location, folder + Path.GetFileName(type.Assembly.Location), true);
            }
        }
    }

    /// <summary>
    /// Finds the stand-in as the (G5) Ethernet connector finds an instrument: it opens the service endpoint (on a port
    /// of its own instead of the fixed one), lets the instrument dial in and identifies it from its instrument info.
    /// </summary>
    internal sealed class StandInConnector : IConnector, IDisposable
    {
        private readonly ProtobufInstrument.Instrument _instrument;
        private readonly ICore _core;
        private readonly ServiceInterface.Device _device = new ServiceInterface.Device();
        private ProtobufInstrument.InstrumentLink _link;

        public StandInConnector(string name, ProtobufInstrument.Instrument instrument, ICore core)
        {
            Name = name;
            _instrument = instrument;
            _core = core;
        }

        public string Name { get; }

        public string Description => Name;

        public bool RequiresConfiguration => false;

        public bool RequiresCommunicationForEnumeration => false;

        public IConfiguration Configuration => null;

        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            var port = AnalyticalProgram<ProtobufInstrument.Instrument>.FreePort();
            _device.Connect("prpc:127.0.0.1:" + port, new ProtocolConfiguration());
            SpinWait.SpinUntil(() => _device.IsEnabled, 60000);
            _link = await ProtobufInstrument.InstrumentLink.ConnectAsync(_instrument, "127.0.0.1", port);
            SpinWait.SpinUntil(() => _device.IsConnected, 60000);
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
