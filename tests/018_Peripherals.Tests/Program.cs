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

namespace PRIRONOR.Calralio.Peripherals.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment laid out as the build lays it (the
    /// part's device class files and family assemblies in Extension\Device, the peripherals' and the balance libraries
    /// in Extension\Shared, the SICS connectors in Extension\Connector), the DSM stand-in knowing the peripheral, and
    /// the peripheral's stand-in (a QL3 pump module or an EasyScanFlex scanner speaking SICS) on loopback.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string Ql3 = "QL3";
        public const string EasyScanFlex = "EasyScanFlex";
        public const string SerialNumber = "P0000815";

        /// <summary>
        /// The user's folders (application data: records, the firmware archive) of this test run; the firmware archive
        /// reads the folder once per process.
        /// </summary>
        public static readonly string UserFolder = Path.Combine(Path.GetTempPath(), "lars-peripherals-user-" + Process.GetCurrentProcess().Id);

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-peripherals-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;

        static Program()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", UserFolder);
        }

        public Program(string model)
        {
            DeploymentInfo = new DeploymentInfo(_basePath);
            foreach (string folder in new[] { DeploymentInfo.DeviceClassPath, DeploymentInfo.SharedPath, DeploymentInfo.ConnectorPath, DeploymentInfo.ToolsPath })
            {
                Directory.CreateDirectory(folder);
            }

            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extension", "Device")))
            {
                File.Copy(file, DeploymentInfo.DeviceClassPath + Path.GetFileName(file));
            }

            Deploy(typeof(Ql3PumpModule.ModelDecomposer), DeploymentInfo.DeviceClassPath);
            Deploy(typeof(EasyScanFlex.ModelDecomposer), DeploymentInfo.DeviceClassPath);
            foreach (var type in new[] { typeof(PeripheralInstrumentData), typeof(Balance.IBalance), typeof(Sics.Balance.I14Reader), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient) })
            {
                Deploy(type, DeploymentInfo.SharedPath);
            }

            Deploy(typeof(LanSicsConnector), DeploymentInfo.ConnectorPath);

            Instrument = new SicsBalance.Balance
            {
                Model = model, SerialNumber = SerialNumber, SoftwareVersion = "1.6.2", TypeDefinitionNumber = "11.4.0.2",
                Ql3Pump = model == Ql3, EasyScan = model == EasyScanFlex
            };
            Instrument.Modules.Add(new[] { model == Ql3 ? "QL3 Pump" : "Scanner", model, model, Instrument.SoftwareVersion, SerialNumber, Instrument.TypeDefinitionNumber });
            _lan = new TcpBalance(Instrument);

            var store = new DsmStore { LocalFolder = _basePath + "DSM" };
            store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetBalances>True</SkillSetBalances></View1></Application></ApplicationSettings></DRM>";
            store.Devices.Add(new Device { Id = 18, SerialNumber = SerialNumber, ModelName = model, ModelType = "Peripheral", CustomerId = "C1", CustomerName = "Lab One", SystemName = "Q1" });
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = new Uri($"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/DSM/Arm/V1/");
            listener.Stop();
            _dsmServer = new DsmServerHost(store, address);
            ArmService = new ArmServiceClient();
            ArmService.Endpoint.Address = new EndpointAddress(address);

            // As Bootstrapper.RunInternal builds it; the records are also kept here to be read.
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

        public ArmServiceClient ArmService { get; }

        public DsmService DsmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; } = new Core.Core();

        public Executor Executor { get; }

        public RecordLog Records { get; } = new RecordLog();

        /// <summary>
        /// Started and bound to DSM, connected to the peripheral at the address the user enters on the LAN connect
        /// screen: DSM knows it by its serial number and model, so its device class is loaded and its home screen started.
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
        public async Task<T> StartAsync<T>()
            where T : IActivity
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return (T)await Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity);
        }

        /// <summary>
        /// The peripheral is switched off: its line is dropped.
        /// </summary>
        public void SwitchOffInstrument()
        {
            _lan.Dispose();
        }

        /// <summary>
        /// Waits until the condition holds (at most the seconds given).
        /// </summary>
        public static async Task Until(Func<bool> condition, int seconds = 10)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > seconds * 1000)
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
            if (Directory.Exists(UserFolder))
            {
                Directory.Delete(UserFolder, true);
            }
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
    /// The records the program made, each as its type (the full name of the class that made it), its task name and
    /// the texts of its leaves.
    /// </summary>
    internal sealed class RecordLog : IRecordProcessor
    {
        public List<List<string>> Texts { get; } = new List<List<string>>();

        public Task ProcessAsync(Record.Record record, string deviceSerialNumber)
        {
            var texts = new List<string> { record.Type, record.ActivityName };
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
