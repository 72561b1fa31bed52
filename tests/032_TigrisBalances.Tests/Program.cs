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

// The core, the stand-ins and the user's folders are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: the deployment as the build lays it out (Default.xml
    /// and the Tigris device class files with the Tigris assemblies in Extension\Device, the balance libraries in
    /// Extension\Shared, the SICS connectors in Extension\Connector), the DSM stand-in knowing the balance, and a SICS
    /// balance stand-in of that model on loopback, reached through the LAN connect screen's settings.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "B012345678";
        public const string Manufacturer = "Synerex Toledo";

        private static readonly string[] Shared = { "PRIRONOR.Calralio.Sics", "PRIRONOR.Calralio.WorkflowBase", "PRIRONOR.Calralio.Sics.Balance", "PRIRONOR.Calralio.Balance" };
        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;

        /// <summary>
        /// Mono has no WPF: a view fails to load the first time the device registry asks about it and is then taken
        /// as a type of no interface; the types are asked about once here, before the first device load.
        /// </summary>
        static Program()
        {
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "PRIRONOR.Calralio*.dll"))
            {
                Type[] types;
                try
                {
                    types = System.Reflection.Assembly.LoadFrom(file).GetTypes();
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

        public Program(string model)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _basePath + "User");
            DeploymentInfo = new DeploymentInfo(_basePath);
            foreach (string folder in new[] { DeploymentInfo.DeviceClassPath, DeploymentInfo.SharedPath, DeploymentInfo.ConnectorPath, DeploymentInfo.ToolsPath })
            {
                Directory.CreateDirectory(folder);
            }

            string output = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(Path.Combine(output, "Extension", "Device")))
            {
                File.Copy(file, DeploymentInfo.DeviceClassPath + Path.GetFileName(file));
            }

            foreach (string file in Directory.GetFiles(output, "PRIRONOR.Calralio.Balance.TigrisBalances*.dll"))
            {
                File.Copy(file, DeploymentInfo.DeviceClassPath + Path.GetFileName(file));
            }

            foreach (string name in Shared)
            {
                File.Copy(Path.Combine(output, name + ".dll"), DeploymentInfo.SharedPath + name + ".dll");
            }

            File.Copy(typeof(LanSicsConnector).Assembly.Location, DeploymentInfo.ConnectorPath + Path.GetFileName(typeof(LanSicsConnector).Assembly.Location));

            Instrument = new SicsBalance.Balance { Model = model, SerialNumber = SerialNumber, SoftwareVersion = "4.10", TypeDefinitionNumber = "1.3.7.2.1", Tigris = true };
            _lan = new TcpBalance(Instrument);
            Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetBalances>True</SkillSetBalances></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = model, Manufacturer = Manufacturer, ModelType = "Balance", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1",
                DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" } });
            Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
            {
                ModelName = model,
                Manufacturer = Manufacturer,
                Configuration = new ConfigurationWeighing
                {
                    Capacity1 = 220m,
                    D1 = 0.0001m,
                    UnitOfMeasure = "g",
                    Sensitivity = new ConfigurationSensitivity { ReferenceWeight = 200m, Tolerance = 0.002m, WeightClass = "E2" }
                }
            });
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
            Records = new RecordSpy();
            Container.Inject(typeof(IEventNotifier), eventNotifier);
            Container.Inject(typeof(ISerialInterfaceTapService), new SerialTapService(Core));
            Container.Inject(typeof(ICore), Core);
            Container.Inject(typeof(ICoreManager), Core);
            Container.Inject(typeof(IActivityFactory), Core);
            Container.Inject(typeof(IArmService), ArmService);
            Container.Inject(typeof(IDsmService), DsmService);
            var fileStore = new DsmFileStore(ArmService);
            Container.Inject(typeof(IFileStore), fileStore);
            Container.Inject(typeof(IRecordService), Records);
            Container.Inject(typeof(IMediaManager), new MediaManager(Core, fileStore, eventNotifier));
        }

        public SicsBalance.Balance Instrument { get; }

        public DeploymentInfo DeploymentInfo { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public DsmService DsmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; }

        public Executor Executor { get; }

        public RecordSpy Records { get; }

        /// <summary>
        /// Started and bound to DSM, and connected to the balance at the address the user enters on the LAN connect
        /// screen: the balance's device class is loaded and its home screen started.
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
        }

        /// <summary>
        /// Starts the menu item of that type, as the shell's menu does.
        /// </summary>
        public async Task<T> StartAsync<T>() where T : IActivity
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return (T)await Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity);
        }

        /// <summary>
        /// Waits until the condition holds (at most ten seconds).
        /// </summary>
        public static async Task Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 10000)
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
    }

    /// <summary>
    /// Keeps the records the activities write.
    /// </summary>
    internal sealed class RecordSpy : IRecordService
    {
        public System.Collections.Generic.List<string> Types { get; } = new System.Collections.Generic.List<string>();

        public System.Collections.Generic.List<object> Parts { get; } = new System.Collections.Generic.List<object>();

        public int Finished { get; private set; }

        public void StartRecord(string type) => Types.Add(type);

        public void FinishRecord(string taskName = null) => Finished++;

        public void FinishRecord(DSM.Arm.V1.Device device, string taskName) => Finished++;

        public void AppendPart(object part) => Parts.Add(part);

        public void AddConversion<T>(ConversionDelegate<T> conversion)
        {
        }

        public void AddConversionDictionary(System.Collections.Generic.IDictionary<Type, Delegate> dictionary)
        {
        }
    }
}
