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

// The core, the stand-ins and the user's folders are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Balance.DropLet.Tests
{
    /// <summary>
    /// The program as its bootstrapper joins it, without views: the Extension folders as the build lays them out
    /// (DropLetBalances.xml with the family's assembly in Device, the balance libraries in Shared, the SICS connectors
    /// in Connector), the DSM stand-in knowing the balance and its type data, and a droplet balance stand-in on loopback.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "D170017017";
        public const string Model = "DL1";

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-droplet-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;

        public Program(string unit = "g", string rights = "<ServiceDocument87>True</ServiceDocument87>")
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

            Deploy(typeof(Balance), DeploymentInfo.DeviceClassPath);
            foreach (var type in new[] { typeof(IBalance), typeof(Sics.Balance.CompactBalance), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient) })
            {
                Deploy(type, DeploymentInfo.SharedPath);
            }

            Deploy(typeof(LanSicsConnector), DeploymentInfo.ConnectorPath);

            Instrument = new SicsBalance.Balance { Model = Model, SerialNumber = SerialNumber, SoftwareVersion = "1.4.2", TypeDefinitionNumber = "3.1.7.0.1", HardwareId = "30000017", CapacityGram = 20m, Decimals = 4, DropLet = true };
            // A compact balance: its one component (see the stand-in's Modules) keeps its service data.
            Instrument.Modules.Add(new[] { "Balance", Model, "Compact", Instrument.SoftwareVersion, SerialNumber, Instrument.TypeDefinitionNumber });
            _lan = new TcpBalance(Instrument);

            // The capacity of 20 g in the unit of the specification.
            decimal capacity = unit == "mg" ? 20000m : 20m;
            var store = Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            // The type data of the balance: its type definition set for its main board.
            Directory.CreateDirectory(Path.Combine(store.LocalFolder, "FileDistribution", "Calralio"));
            File.WriteAllText(Path.Combine(store.LocalFolder, "FileDistribution", "Calralio", "mfmt.txt"), string.Join("\n",
                "// \"DBEXTRACT\"", "TB \"3.1.7.0.1\" \"" + Model + "\" \"30000017\" 1 1 1 2021 31 12 9999 0 0", "TXT", "PAD 1", "// \"V-FAMILY\""));
            store.User = new UserInformation { FirstName = "Dana", LastName = "Service", TechnicianID = "T17", DSMVersion = "5.1" };
            store.RightsManagementData["T17"] = @"<DRM><UserDetails><DefaultServiceProvider>Service Seventeen</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetBalances>True</SkillSetBalances>" + rights + "</View1></Application></ApplicationSettings></DRM>";
            store.Devices.Add(new Device { Id = 17, SerialNumber = SerialNumber, ModelName = Model, Manufacturer = "Pipette Balances", ModelType = "Balance", CustomerId = "C17", CustomerName = "Pipette Lab", SystemName = "P1",
                DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = capacity, D1 = 0.0001m, UnitOfMeasure = unit } });
            // The model's test specification in DSM: the tests and adjustments take their weights and tolerances from it.
            store.WeighingConfigurations.Add(new ModelWeighingConfiguration
            {
                ModelName = Model,
                Manufacturer = "Pipette Balances",
                Configuration = new ConfigurationWeighing
                {
                    Capacity1 = capacity,
                    D1 = 0.0001m,
                    UnitOfMeasure = unit,
                    Sensitivity = new ConfigurationSensitivity { ReferenceWeight = 10m, Tolerance = 0.0005m, WeightClass = "E2" },
                    Repeatability = new ConfigurationRepeatability { ReferenceWeight = 10m, Tolerance = 0.0003m, Points = 2 }
                }
            });
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = new Uri($"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/DSM/Arm/V1/");
            listener.Stop();
            _dsmServer = new DsmServerHost(store, address);
            ArmService = new ArmServiceClient();
            ArmService.Endpoint.Address = new EndpointAddress(address);

            // Joined as the bootstrapper joins the core and its services.
            Container = new Container(new ApplicationTypeRegistry(DeploymentInfo, new Type[0]));
            var eventNotifier = new EventNotifier();
            Executor = new Executor(Core, eventNotifier);
            DsmService = new DsmService(ArmService);
            var fileStore = new DsmFileStore(ArmService);
            var recordService = new RecordService(Core);
            recordService.AddProcessor(new XmlRecordProcessor(Core, ArmService));
            recordService.AddProcessor(Records);
            Container.Inject(typeof(IEventNotifier), eventNotifier);
            Container.Inject(typeof(ISerialInterfaceTapService), new SerialTapService(Core));
            Container.Inject(typeof(ICore), Core);
            Container.Inject(typeof(ICoreManager), Core);
            Container.Inject(typeof(IActivityFactory), Core);
            Container.Inject(typeof(IArmService), ArmService);
            Container.Inject(typeof(IDsmService), DsmService);
            Container.Inject(typeof(IFileStore), fileStore);
            Container.Inject(typeof(IRecordService), recordService);
            Container.Inject(typeof(IMediaManager), new MediaManager(Core, fileStore, eventNotifier));
        }

        public DeploymentInfo DeploymentInfo { get; }

        public SicsBalance.Balance Instrument { get; }

        public DsmStore Store { get; }

        public RecordLog Records { get; } = new RecordLog();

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
        /// Started, bound to DSM and connected to the balance at the address the user enters on the LAN connect screen:
        /// DSM knows the balance by its serial number and model, so its device class is loaded and its home screen started.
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
        public async Task<T> StartAsync<T>() where T : class
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return item.Class == "Executable"
                ? (T)await Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity)
                : (T)await Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity);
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

    /// <summary>
    /// The records the program made, as its record service hands them to the record processors.
    /// </summary>
    internal sealed class RecordLog : IRecordProcessor
    {
        private readonly List<Calralio.Record.Record> _records = new List<Calralio.Record.Record>();

        public Task ProcessAsync(Calralio.Record.Record record, string deviceSerialNumber)
        {
            lock (_records)
            {
                _records.Add(record);
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// The values of the last record of that activity; null before one.
        /// </summary>
        public string[] Of(Type type)
        {
            lock (_records)
            {
                var record = _records.LastOrDefault(r => r.Type == type.FullName);
                return record == null ? null : Values(record).ToArray();
            }
        }

        private static IEnumerable<string> Values(RecordElement element)
        {
            var node = element as RecordNode;
            return node == null ? new[] { ((RecordLeaf)element).Value } : node.Children.SelectMany(Values);
        }
    }
}
