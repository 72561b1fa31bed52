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
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics.Connector;
using SicsBalance;
using StructureMap;

// The core, the stand-in and the user's folders are process-wide.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment laid out as the build lays it (the
    /// device class files with the moisture analyzer assemblies in Extension\Device, the balance libraries in
    /// Extension\Shared, the SICS connectors in Extension\Connector), the DSM stand-in, a record log beside the record
    /// processor, and a moisture analyzer stand-in on loopback (a weighing and drying unit, with a terminal unless it
    /// is of the HE line).
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string SerialNumber = "B700123456";

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;

        public Program(string model = "HX60")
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
            Deploy(typeof(HE.HEBalanceState), DeploymentInfo.DeviceClassPath);
            foreach (var type in new[] { typeof(IBalance), typeof(Sics.Balance.ModularBalance), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient) })
            {
                Deploy(type, DeploymentInfo.SharedPath);
            }

            Deploy(typeof(LanSicsConnector), DeploymentInfo.ConnectorPath);

            Instrument = new SicsBalance.Balance { Model = model, SerialNumber = SerialNumber, MoistureAnalyzer = true, ServiceMode = true, CapacityGram = 120m, Decimals = 3 };
            Instrument.Modules.Add(new[] { "Bridge", model, "Bridge", "1.20", SerialNumber, "1.2.3.4.5" });
            if (!model.StartsWith("HE"))
            {
                Instrument.Modules.Add(new[] { "Terminal", model, "Terminal", "2.40", "T100200300", "6.7.8.9.1" });
            }

            _lan = new TcpBalance(Instrument);
            Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            // The type data the balance state checks the modules' type definition numbers against.
            Directory.CreateDirectory(Path.Combine(Store.LocalFolder, "FileDistribution", "Calralio"));
            File.WriteAllText(Path.Combine(Store.LocalFolder, "FileDistribution", "Calralio", "mfmt.txt"), string.Join("\n",
                "// \"DBEXTRACT\"", "TB \"1.2.3.4.5\" \"" + model + "\" \"30000001\" 1 1 1 2020 31 12 9999 0 0", "TXT", "PAD 1", "// \"V-FAMILY\""));
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetBalances>True</SkillSetBalances></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = model, ModelType = "Balance", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1" });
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
            recordService.AddProcessor(Records);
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

        public RecordLog Records { get; } = new RecordLog();

        /// <summary>
        /// The container of the loaded device.
        /// </summary>
        public IContainer Device => (IContainer)Core.Context.GetType().GetProperty("Container", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Core.Context);

        /// <summary>
        /// Started and bound to DSM, connected to the analyzer at the address the user enters on the LAN connect
        /// screen: the device class of its model is loaded and its home screen started.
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
            if (Core.CoreState == CoreState.IdentifyingDevice)
            {
                await Core.ConfirmDeviceIdentification((await DsmService.GetDsmDevices(SerialNumber)).Single());
            }
        }

        /// <summary>
        /// Starts the menu item of that type, as the shell's menu does.
        /// </summary>
        public async Task<T> ActivateAsync<T>() where T : class, IActivity
        {
            return (T)await Executor.ActivateActivityAsync(MenuItem(typeof(T)), ActivationFlags.IsUserActivity);
        }

        public IItem MenuItem(Type type)
        {
            return Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).First(i => i.Type == type.FullName);
        }

        /// <summary>
        /// Waits until the condition holds (at most ten seconds unless told otherwise).
        /// </summary>
        public static async Task Until(Func<bool> condition, int timeoutMilliseconds = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMilliseconds)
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

    /// <summary>
    /// The records the program writes, each as its type and the texts of its parts in order.
    /// </summary>
    internal sealed class RecordLog : IRecordProcessor
    {
        public List<List<string>> Texts { get; } = new List<List<string>>();

        public Task ProcessAsync(PRIRONOR.Calralio.Record.Record record, string deviceSerialNumber)
        {
            var texts = new List<string> { record.Type };
            Collect(record, texts);
            lock (Texts)
            {
                Texts.Add(texts);
            }

            return Task.FromResult(0);
        }

        public List<string> Last(string type)
        {
            lock (Texts)
            {
                return Texts.Last(texts => texts[0] == type || texts.Contains(type));
            }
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
