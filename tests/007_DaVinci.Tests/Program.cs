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

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment laid out as the build lays it (the
    /// device class files with the family assemblies in Extension\Device, the balance libraries in Extension\Shared,
    /// the SICS connectors in Extension\Connector), the DSM stand-in and a laboratory balance stand-in on loopback:
    /// by default an analytical balance of bridge and terminal.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "B912345678";
        public const string Manufacturer = "Lab Balances";

        /// <summary>
        /// As the modules of the balance: one compact unit, without terminal.
        /// </summary>
        public const string Compact = "Compact";

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;

        /// <summary>
        /// Mono has no WPF: a view fails to load the first time the device registry asks about it; the types are
        /// asked about once here, so that the first device load of the run does not fail on them.
        /// </summary>
        static Program()
        {
            foreach (var assembly in FamilyTypes.Concat(SharedTypes).Concat(new[] { typeof(LanSicsConnector) }).Select(t => t.Assembly))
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

        private static readonly Type[] FamilyTypes =
        {
            typeof(DaVinciBalanceState), typeof(Analytical.ModelDecomposer), typeof(Precision.ModelDecomposer), typeof(Micro.ModelDecomposer),
            typeof(XPR_Analytical_Pipette.DoorTest.XPR26PcDoorTestActivity), typeof(Narfi.NarfiBalance)
        };

        private static readonly Type[] SharedTypes = { typeof(IBalance), typeof(Sics.Balance.ModularBalance), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient) };

        /// <param name="model">The model the terminal and DSM report; it picks the device class.</param>
        /// <param name="modules">The modules besides bridge and terminal, by their "I14" role, or <see cref="Compact"/>.</param>
        public Program(string model = "XPR205", params string[] modules)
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

            foreach (var type in FamilyTypes)
            {
                Deploy(type, DeploymentInfo.DeviceClassPath);
            }

            foreach (var type in SharedTypes)
            {
                Deploy(type, DeploymentInfo.SharedPath);
            }

            Deploy(typeof(LanSicsConnector), DeploymentInfo.ConnectorPath);

            Instrument = new SicsBalance.Balance { Model = model, SerialNumber = SerialNumber };
            if (modules.Length == 1 && modules[0] == Compact)
            {
                modules = new string[0];
            }
            else
            {
                Instrument.Modules.Add(new[] { "Bridge", "XR205T", "Bridge", "2.30.1", SerialNumber, "1.2.3.4.5" });
                Instrument.Modules.Add(new[] { "Terminal", "PRAT", "Terminal", "3.1.0.210.40", "T100200300", "9.8.7.6.5" });
            }

            foreach (string module in modules)
            {
                Instrument.Modules.Add(new[] { module, module + "1", module, "1.0.0", "M" + Instrument.Modules.Count, "1.1.1.1." + Instrument.Modules.Count });
            }

            _lan = new TcpBalance(Instrument);
            Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            // The type data the balance state checks the bridge's and terminal's type definition numbers against.
            Directory.CreateDirectory(Path.Combine(Store.LocalFolder, "FileDistribution", "Calralio"));
            File.WriteAllText(Path.Combine(Store.LocalFolder, "FileDistribution", "Calralio", "mfmt.txt"), string.Join("\n",
                "// \"DBEXTRACT\"",
                "TB \"1.2.3.4.5\" \"XR205T\" \"30000001\" 1 1 1 2020 31 12 9999 0 0",
                "TB \"9.8.7.6.5\" \"PRAT\" \"30000002\" 1 1 1 2020 31 12 9999 0 0",
                "TXT",
                "PAD 1",
                "// \"V-FAMILY\""));
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetBalances>True</SkillSetBalances><DmsSetupReport>True</DmsSetupReport></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = model, Manufacturer = Manufacturer, ModelType = "Balance", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1",
                DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" } });
            // The model's test specification in DSM: the adjustments take their reference weight from it.
            Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
            {
                ModelName = model,
                Manufacturer = Manufacturer,
                Configuration = new ConfigurationWeighing
                {
                    Capacity1 = 220m,
                    D1 = 0.0001m,
                    UnitOfMeasure = "g",
                    Sensitivity = new ConfigurationSensitivity { ReferenceWeight = 200m, Tolerance = 0.002m, WeightClass = "E2" },
                    Linearity = new ConfigurationLinearity { ReferenceWeight = 100m, Tolerance = 0.0002m, MaxCap = 220m }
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
            var container = new Container(new ApplicationTypeRegistry(DeploymentInfo, new Type[0]));
            Core = new Core.Core();
            var eventNotifier = new EventNotifier();
            Executor = new Executor(Core, eventNotifier);
            DsmService = new DsmService(ArmService);
            container.Inject(typeof(IEventNotifier), eventNotifier);
            container.Inject(typeof(ISerialInterfaceTapService), new SerialTapService(Core));
            container.Inject(typeof(ICore), Core);
            container.Inject(typeof(ICoreManager), Core);
            container.Inject(typeof(IActivityFactory), Core);
            container.Inject(typeof(IArmService), ArmService);
            container.Inject(typeof(IDsmService), DsmService);
            var fileStore = new DsmFileStore(ArmService);
            container.Inject(typeof(IFileStore), fileStore);
            RecordService = new RecordService(Core);
            RecordService.AddProcessor(new XmlRecordProcessor(Core, ArmService));
            container.Inject(typeof(IRecordService), RecordService);
            container.Inject(typeof(IMediaManager), new MediaManager(Core, fileStore, eventNotifier));
            Container = container;
        }

        public DeploymentInfo DeploymentInfo { get; }

        public SicsBalance.Balance Instrument { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public DsmService DsmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; }

        public Executor Executor { get; }

        public RecordService RecordService { get; }

        /// <summary>
        /// Started and bound to DSM and connected to the balance at the address the user enters on the LAN connect
        /// screen: the device class of the model is loaded and its home screen started.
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
        public async Task<T> StartActivityAsync<T>() where T : IActivity
        {
            return (T)await Executor.ActivateActivityAsync(typeof(T).FullName, ActivationFlags.IsUserActivity);
        }

        /// <summary>
        /// The device container's one instance of the class, as it serves it for the interface.
        /// </summary>
        public TClass Service<TService, TClass>() where TClass : TService
        {
            return (TClass)Core.RetrieveInstance<TService>("Instance of " + typeof(TClass).FullName);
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

        private static void Deploy(Type type, string folder)
        {
            string target = folder + Path.GetFileName(type.Assembly.Location);
            if (!File.Exists(target))
            {
                File.Copy(type.Assembly.Location, target);
            }
        }
    }
}
