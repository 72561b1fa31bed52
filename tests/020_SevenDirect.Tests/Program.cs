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
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Core.DependencyInjection;
using PRIRONOR.Calralio.Core.DSM;
using PRIRONOR.Calralio.Core.Record;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using SevenDirectInstrument = ProtobufInstrument.SevenDirect;
using StructureMap;

// The core, the user's folders and the instrument are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment laid out as the build lays it
    /// (Default.xml and SevenDirect.xml in Extension\Device with the SevenDirect assembly, the shared assemblies in
    /// Extension\Shared, the Seven connector in Extension\Connector), the DSM stand-in, and a SevenDirect stand-in
    /// on loopback. The user's folders (application data) are a temporary folder.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "B012345678";
        public const string Model = "SevenDirect SD20";

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly Connectors.SevenServiceUsbConnector.SevenServiceUsbConnector _connector;

        /// <summary>
        /// Mono has no WPF: a view fails to load the first time the device registry asks about it and is then taken
        /// as a type of no interface. The first device load of the run would fail on it, so the types are asked
        /// about once here.
        /// </summary>
        static Program()
        {
            foreach (var assembly in new[] { typeof(Activities.HomeActivity.HomeActivity).Assembly, typeof(CommonBaseConstants).Assembly, typeof(WorkflowBase.Checklist.WorkflowChecklistBaseActivity).Assembly })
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

        public Program(string firmware = "1.0.3")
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

            Deploy(typeof(Activities.HomeActivity.HomeActivity), DeploymentInfo.DeviceClassPath);
            Deploy(typeof(CommonBaseConstants), DeploymentInfo.SharedPath);
            Deploy(typeof(WorkflowBase.Checklist.WorkflowChecklistBaseActivity), DeploymentInfo.SharedPath);
            Deploy(typeof(Connectors.SevenServiceUsbConnector.ISevenServiceUsbDevice), DeploymentInfo.ConnectorPath);

            Instrument = new SevenDirectInstrument(Model, SerialNumber, firmware) { MethodDuration = 50 };
            Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><ServiceDocument101>True</ServiceDocument101><ServiceDocument103>True</ServiceDocument103></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = Model, ModelType = "SevenDirect", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1" });
            var address = new Uri($"http://localhost:{FreePort()}/DSM/Arm/V1/");
            _dsmServer = new DsmServerHost(Store, address);
            ArmService = new ArmServiceClient();
            ArmService.Endpoint.Address = new EndpointAddress(address);

            // As Bootstrapper.RunInternal builds it.
            Container = new Container(new ApplicationTypeRegistry(DeploymentInfo, new Type[0]));
            Core = new Core.Core();
            _connector = new Connectors.SevenServiceUsbConnector.SevenServiceUsbConnector(Core, Instrument);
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

        public SevenDirectInstrument Instrument { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; }

        public Executor Executor { get; }

        /// <summary>
        /// Started, bound to DSM and connected to the SevenDirect through its USB connector, as the shell's connect
        /// does; the home screen is then open.
        /// </summary>
        public async Task ConnectAsync()
        {
            Core.Initialize(Container, new DsmService(ArmService), DeploymentInfo, new Type[0], Executor);
            await Core.BindToDsm();
            await Core.ConnectAsync(CancellationToken.None, _connector);
        }

        /// <summary>
        /// Starts the menu item of that activity, as the shell's menu does.
        /// </summary>
        public async Task<T> StartAsync<T>() where T : IActivity
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            // A screen that has just completed is still handing back to the home screen: the pick waits for that.
            return (T)await Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
        }

        /// <summary>
        /// Starts the menu item of that executable, as the shell's menu does.
        /// </summary>
        public async Task<IExecutable> StartExecutableAsync<T>() where T : IExecutable
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return await Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
        }

        /// <summary>
        /// Starts a step of the running workflow, as its dashboard does, and waits until the step's screen is open.
        /// </summary>
        public async Task<IActivity> StartItemAsync(Workflow.WorkflowExecutable workflow, Workflow.IWorkflowItem item)
        {
            SpinWait.SpinUntil(() => Executor.CurrentActivity == workflow.CurrentActivity, 10000);
            workflow.StartItem(item);
            var activity = workflow.CurrentActivity;
            while (Executor.CurrentActivity != activity)
            {
                await Task.Delay(20);
            }

            return activity;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void Deploy(Type type, string folder)
        {
            File.Copy(type.Assembly.Location, folder + Path.GetFileName(type.Assembly.Location));
        }

        public void Dispose()
        {
            Executor.CancelAsync(CancelationMode.CancelSticky, true).Wait(10000);
            if (Core.Connection != null)
            {
                Core.Connection.CloseAsync(CancellationToken.None).Wait(10000);
                Core.Connection.Dispose();
            }

            _connector.Dispose();
            ArmService.Abort();
            _dsmServer.Dispose();
            Directory.Delete(_basePath, true);
        }
    }
}
