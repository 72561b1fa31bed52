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

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    /// <summary>
    /// The program as its bootstrapper joins it, without views: the Extension folders as the build lays them out (the
    /// OEM device class files with the part's assemblies in Device, the balance libraries in Shared, the SICS
    /// connectors in Connector), the DSM stand-in holding the module, and an OEM weigh module stand-in on loopback whose
    /// model is one of a family's models.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "W100200300";

        private static readonly Type[] Shared = { typeof(IBalance), typeof(Sics.Balance.CompactBalance), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient) };

        private static readonly Type[] Families =
        {
            typeof(ModelDecomposer), typeof(PBK.SerialComBalance), typeof(SELDEVEX.HomeActivity), typeof(CALDANOR.Adjustment.Standard.StandardAdjustment),
            typeof(TORDEVIO.Test.Eccentricity.ExternalEccentricityTestActivity), typeof(WMS.SerialComBalance), typeof(WMF.Configuration.LoadDataExecutable)
        };

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-oem-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;

        /// <summary>
        /// Mono has no WPF: a view fails to load the first time the device registry asks about it. The types are asked
        /// about once here, so that the registry afterwards sees them as classes of no interface.
        /// </summary>
        static Program()
        {
            foreach (var assembly in Families.Concat(Shared).Concat(new[] { typeof(LanSicsConnector) }).Select(t => t.Assembly))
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

        public Program(string model, bool approved = false)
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

            foreach (var type in Families)
            {
                Deploy(type, DeploymentInfo.DeviceClassPath);
            }

            foreach (var type in Shared)
            {
                Deploy(type, DeploymentInfo.SharedPath);
            }

            Deploy(typeof(LanSicsConnector), DeploymentInfo.ConnectorPath);

            // A weigh module is one weighing bridge.
            Instrument = new SicsBalance.Balance { Model = model, SerialNumber = SerialNumber, SoftwareVersion = "3.1.4", TypeDefinitionNumber = "2.7.1.8.2", Oem = true };
            Instrument.Modules.Add(new[] { "Bridge", model, "WM", Instrument.SoftwareVersion, SerialNumber, Instrument.TypeDefinitionNumber });
            _lan = new TcpBalance(Instrument);

            var store = new DsmStore { LocalFolder = _basePath + "DSM" };
            // The type data of the module: its type definition set and the customer data set (KD 2) whose "XP0335"
            // command tells whether the module is an approved one.
            Directory.CreateDirectory(Path.Combine(store.LocalFolder, "FileDistribution", "Calralio"));
            File.WriteAllText(Path.Combine(store.LocalFolder, "FileDistribution", "Calralio", "mfmt.txt"), string.Join("\n",
                "// \"DBEXTRACT\"",
                "TB \"2.7.1.8.2\" \"" + model + "\" \"30000028\" 1 1 1 2021 31 12 9999 0 0",
                "TXT",
                "PAD 1",
                "KD 2",
                approved ? "XP0335 1" : "XP0335 0",
                "// \"V-FAMILY\""));
            store.User = new UserInformation { FirstName = "Oda", LastName = "Service", TechnicianID = "T7", DSMVersion = "5.1" };
            store.RightsManagementData["T7"] = @"<DRM><UserDetails><DefaultServiceProvider>Service Two</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetBalances>True</SkillSetBalances></View1></Application></ApplicationSettings></DRM>";
            store.Devices.Add(new Device { Id = 28, SerialNumber = SerialNumber, ModelName = model, ModelType = "Balance", CustomerId = "C2", CustomerName = "Packaging Line", SystemName = "L1" });
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = new Uri($"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/DSM/Arm/V1/");
            listener.Stop();
            _dsmServer = new DsmServerHost(store, address);
            ArmService = new ArmServiceClient();
            ArmService.Endpoint.Address = new EndpointAddress(address);

            // Joined as the bootstrapper joins the core and its services.
            var container = new Container(new ApplicationTypeRegistry(DeploymentInfo, new Type[0]));
            var eventNotifier = new EventNotifier();
            Executor = new Executor(Core, eventNotifier);
            DsmService = new DsmService(ArmService);
            var fileStore = new DsmFileStore(ArmService);
            var recordService = new RecordService(Core);
            recordService.AddProcessor(new XmlRecordProcessor(Core, ArmService));
            container.Inject(typeof(IEventNotifier), eventNotifier);
            container.Inject(typeof(ISerialInterfaceTapService), new SerialTapService(Core));
            container.Inject(typeof(ICore), Core);
            container.Inject(typeof(ICoreManager), Core);
            container.Inject(typeof(IActivityFactory), Core);
            container.Inject(typeof(IArmService), ArmService);
            container.Inject(typeof(IDsmService), DsmService);
            container.Inject(typeof(IFileStore), fileStore);
            container.Inject(typeof(IRecordService), recordService);
            container.Inject(typeof(IMediaManager), new MediaManager(Core, fileStore, eventNotifier));
            Container = container;
        }

        public DeploymentInfo DeploymentInfo { get; }

        public SicsBalance.Balance Instrument { get; }

        public ArmServiceClient ArmService { get; }

        public DsmService DsmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; } = new Core.Core();

        public Executor Executor { get; }

        /// <summary>
        /// The device container the core built for the loaded device class (the context keeps it to itself).
        /// </summary>
        public IContainer Device => (IContainer)Core.Context.GetType().GetProperty("Container", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Core.Context);

        /// <summary>
        /// Started, bound to DSM and connected to the module at the address the user enters on the LAN connect screen:
        /// DSM knows the module by its serial number and model, so its device class is loaded and its home screen started.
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
            string target = folder + Path.GetFileName(type.Assembly.Location);
            if (!File.Exists(target))
            {
                File.Copy(type.Assembly.Location, target);
            }
        }
    }
}
