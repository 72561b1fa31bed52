using System;
using System.Diagnostics;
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
using PRIRONOR.Calralio.Sics.Connector;
using SicsBalance;
using StructureMap;

// The core, the stand-in and the user's folders are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Balance.IndustryBalances.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment laid out as the build lays it
    /// (Default.xml and IndustryBalances.xml with the family's assembly in Extension\Device, the balance libraries in
    /// Extension\Shared, the SICS connectors in Extension\Connector), the DSM stand-in, and an industrial balance
    /// stand-in on loopback. Its terminal reports its own type, which DSM does not know: the user confirms the DSM
    /// record of the balance, as the shell's identification screen does.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "B700123456";
        public const string Model = "IB60";

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;

        /// <summary>
        /// Mono has no WPF: a view fails to load the first time the device registry asks about it, and is then taken
        /// as a type of no interface. The first device load of the run would fail on it, so the types are asked
        /// about once here.
        /// </summary>
        static Program()
        {
            foreach (var assembly in new[] { typeof(IndustryBalance), typeof(IBalance), typeof(Sics.Balance.CompactBalance), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient), typeof(LanSicsConnector) }.Select(t => t.Assembly))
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

            Deploy(typeof(IndustryBalance), DeploymentInfo.DeviceClassPath);
            foreach (var type in new[] { typeof(IBalance), typeof(Sics.Balance.CompactBalance), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient) })
            {
                Deploy(type, DeploymentInfo.SharedPath);
            }

            Deploy(typeof(LanSicsConnector), DeploymentInfo.ConnectorPath);

            Instrument = new SicsBalance.Balance { Model = "T60", SerialNumber = SerialNumber, SoftwareVersion = "1.10", TypeDefinitionNumber = "10.2.0.7.1", Industrial = true };
            _lan = new TcpBalance(Instrument);
            Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetBalances>True</SkillSetBalances></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = Model, ModelType = "Balance", CustomerId = "C1", CustomerName = "Plant One", SystemName = "S1" });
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
            DsmService = new DsmService(ArmService);
            Container.Inject(typeof(IEventNotifier), eventNotifier);
            Container.Inject(typeof(ISerialInterfaceTapService), new SerialTapService(Core));
            Container.Inject(typeof(ICore), Core);
            Container.Inject(typeof(ICoreManager), Core);
            Container.Inject(typeof(IActivityFactory), Core);
            Container.Inject(typeof(IArmService), ArmService);
            Container.Inject(typeof(IDsmService), DsmService);
            var fileStore = new DsmFileStore(ArmService);
            Container.Inject(typeof(IFileStore), fileStore);
            var recordService = new RecordService(Core);
            recordService.AddProcessor(new XmlRecordProcessor(Core, ArmService));
            Container.Inject(typeof(IRecordService), recordService);
            Container.Inject(typeof(IMediaManager), new MediaManager(Core, fileStore, eventNotifier));
        }

        public DeploymentInfo DeploymentInfo { get; }

        public SicsBalance.Balance Instrument { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public DsmService DsmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; }

        public Executor Executor { get; }

        /// <summary>
        /// Started and bound to DSM, connected to the balance at the address the user enters on the LAN connect
        /// screen, and the DSM record of the balance confirmed: the device class is loaded and its home screen started.
        /// </summary>
        public async Task ConnectAsync()
        {
            Core.Initialize(Container, DsmService, DeploymentInfo, new Type[0], Executor);
            await Core.BindToDsm();
            var connector = Core.Connectors.OfType<LanSicsConnector>().Single();
            var configuration = (LanConfiguration)connector.Configuration;
            configuration.Host = "127.0.0.1";
            configuration.Port = _lan.Port;
            await Core.ConnectAsync(CancellationToken.None, connector);
            await Core.ConfirmDeviceIdentification((await DsmService.GetDsmDevices(SerialNumber)).Single());
        }

        /// <summary>
        /// Starts the menu item of that type, as the shell's menu does.
        /// </summary>
        public async Task<IExecutable> StartExecutableAsync<T>()
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return await Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity);
        }

        /// <summary>
        /// Waits until the condition holds (at most five seconds).
        /// </summary>
        public static async Task Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 5000)
                {
                    throw new TimeoutException();
                }

                await Task.Delay(50);
            }
        }

        public void Dispose()
        {
            Core.Connection?.Dispose();
            _lan.Dispose();
            ArmService.Abort();
            _dsmServer.Dispose();
            Directory.Delete(_basePath, true);
        }

        private static void Deploy(Type type, string folder)
        {
            File.Copy(type.Assembly.Location, folder + Path.GetFileName(type.Assembly.Location));
        }
    }
}
