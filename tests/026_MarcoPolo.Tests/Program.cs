using System;
using System.Collections.Generic;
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

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment as the build lays it out (the five
    /// device class files of the family with its assemblies in Extension\Device, the balance libraries in
    /// Extension\Shared, the SICS connectors in Extension\Connector), the DSM stand-in, and a MarcoPolo balance
    /// stand-in on loopback whose model picks the device class.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "B812345678";
        public const string Manufacturer = "Lab Balances";
        public const string Tdnr = "2.4.6.8.10";
        public const string HardwareId = "30000001";

        private static readonly Type[] FamilyTypes =
        {
            typeof(MarcoPoloBalanceState), typeof(Juno.JunoBalanceState), typeof(LA.BalanceMaintenanceInfo), typeof(LAintCal.LAintCalBalanceState), typeof(LE.HomeActivity)
        };

        private static readonly Type[] SharedTypes = { typeof(IBalance), typeof(Sics.Balance.CompactBalance), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient) };

        /// <summary>
        /// The user's folders are the process's: the program keeps some of them in static fields.
        /// </summary>
        private static readonly string UserHome = Path.Combine(Path.GetTempPath(), "lars-user-" + Guid.NewGuid().ToString("N"));

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;

        /// <param name="model">The model the balance and DSM report.</param>
        /// <param name="approved">Whether the model's type data make it an approved model ("XP0335").</param>
        /// <param name="adjustmentsSelectable">Whether the model's type data let the user select adjustments ("XP0333").</param>
        public Program(string model = "ML204T", bool approved = false, bool adjustmentsSelectable = true)
        {
            Approved = approved;
            AdjustmentsSelectable = adjustmentsSelectable;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", UserHome);
            Directory.CreateDirectory(UserHome);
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

            Instrument = new SicsBalance.Balance { Model = model, SerialNumber = SerialNumber, TypeDefinitionNumber = Tdnr, HardwareId = HardwareId, MarcoPolo = true };
            _lan = new TcpBalance(Instrument);
            Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            // The type data the balance state checks the balance's type definition number against.
            Directory.CreateDirectory(Path.Combine(Store.LocalFolder, "FileDistribution", "Calralio"));
            File.WriteAllText(Path.Combine(Store.LocalFolder, "FileDistribution", "Calralio", "mfmt.txt"), string.Join("\n",
                "// \"DBEXTRACT\"",
                "TB \"" + Tdnr + "\" \"" + model + "\" \"" + HardwareId + "\" 1 1 1 2020 31 12 9999 0 0",
                "TXT",
                "PAD 1",
                "KD 10",
                "XP0333 " + (AdjustmentsSelectable ? 1 : 0),
                "XP0335 " + (Approved ? 1 : 0),
                // The settings a service profile may take: weighing modes, environments, value releases, readabilities.
                "XP0348 33",
                "XP0371 5",
                "XP0372 11",
                "XP0959 1",
                "// \"V-FAMILY\""));
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetBalances>True</SkillSetBalances></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = model, Manufacturer = Manufacturer, ModelType = "Balance", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1",
                DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" } });
            // The model's test specification in DSM: the adjustments and tests take their weights from it.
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
                    Linearity = new ConfigurationLinearity { ReferenceWeight = 100m, Tolerance = 0.0002m, MaxCap = 220m },
                    Eccentricity = new ConfigurationEccentricity { ReferenceWeight = 100m, Tolerance = 0.0005m }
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
            RecordService.AddProcessor(Records);
            container.Inject(typeof(IRecordService), RecordService);
            container.Inject(typeof(IMediaManager), new MediaManager(Core, fileStore, eventNotifier));
            Container = container;
        }

        public bool Approved { get; }

        public bool AdjustmentsSelectable { get; }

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
        /// The records the program made: for each its type, then the values of its parts in order.
        /// </summary>
        public RecordLog Records { get; } = new RecordLog();

        /// <summary>
        /// The folder the user's application data lies in (the program's roaming folder).
        /// </summary>
        public string UserFolder => UserHome;

        /// <summary>
        /// Started, bound to DSM and connected to the balance at the address the user enters on the LAN connect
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
            return (T)await Executor.ActivateActivityAsync(typeof(T).FullName, ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
        }

        /// <summary>
        /// Starts the workflow of that type from the menu, as the shell does.
        /// </summary>
        public async Task<T> StartExecutableAsync<T>() where T : IExecutable
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return (T)await Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity);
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
            Directory.Delete(UserHome, true);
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

    /// <summary>
    /// Keeps the texts of every record as the record service hands it on.
    /// </summary>
    internal sealed class RecordLog : IRecordProcessor
    {
        public List<List<string>> Texts { get; } = new List<List<string>>();

        /// <summary>
        /// The value after the key in the last record of that type.
        /// </summary>
        public string Value(string type, string key)
        {
            lock (Texts)
            {
                var texts = Texts.Last(t => t[0] == type);
                return texts[texts.IndexOf(key) + 1];
            }
        }

        public Task ProcessAsync(Calralio.Record.Record record, string deviceSerialNumber)
        {
            var texts = new List<string> { record.Type };
            Collect(record, texts);
            lock (Texts)
            {
                Texts.Add(texts);
            }

            return Task.FromResult(0);
        }

        private static void Collect(RecordElement element, List<string> texts)
        {
            var node = element as RecordNode;
            if (node == null)
            {
                texts.Add(((RecordLeaf)element).Value);
                return;
            }

            foreach (var child in node.Children)
            {
                Collect(child, texts);
            }
        }
    }
}
