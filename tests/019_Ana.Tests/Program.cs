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
using LarsInstrument;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Ana.Connector;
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

namespace PRIRONOR.Calralio.Ana.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views: a deployment laid out as the build lays it (the
    /// shipped device class files and the part's two assemblies in Extension\Device, the balance libraries the pH meter
    /// builds on in Extension\Shared, the SICS and Ana connectors in Extension\Connector), the DSM stand-in knowing both
    /// instruments, a SICS pH meter stand-in on loopback and a LARS instrument stand-in on a pseudo-terminal.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public const string PhMeterSerialNumber = "PH12345678";
        public const string LarsSerialNumber = "B123456789";

        private readonly string _basePath = Path.Combine(Path.GetTempPath(), "lars-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;
        private readonly PtyInstrument _pty;

        public Program()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _basePath + "User");
            DeploymentInfo = new DeploymentInfo(_basePath);
            foreach (string folder in new[] { DeploymentInfo.DeviceClassPath, DeploymentInfo.SharedPath, DeploymentInfo.ConnectorPath, DeploymentInfo.ToolsPath })
            {
                Directory.CreateDirectory(folder);
            }

            // The reports of the service go to a folder of this test run.
            OutputPath = _basePath + "Reports";
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extension", "Device")))
            {
                File.WriteAllText(DeploymentInfo.DeviceClassPath + Path.GetFileName(file),
                    File.ReadAllText(file).Replace("Name=\"ExportOutputPath\" Value=\"Reports\"", "Name=\"ExportOutputPath\" Value=\"" + OutputPath + "\""));
            }

            Deploy(typeof(AnaUsbDevice), DeploymentInfo.DeviceClassPath);
            Deploy(typeof(pHMeter.pHMeterDevice), DeploymentInfo.DeviceClassPath);
            foreach (var type in new[] { typeof(Balance.IBalance), typeof(Sics.Balance.CompactBalance), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient) })
            {
                Deploy(type, DeploymentInfo.SharedPath);
            }

            foreach (var type in new[] { typeof(LanSicsConnector), typeof(AnaUsbConnection), typeof(Lance.Platform.Services.LarsComClient) })
            {
                Deploy(type, DeploymentInfo.ConnectorPath);
            }

            PhMeter = new SicsBalance.Balance { Model = "PH60", SerialNumber = PhMeterSerialNumber, PhMeter = true };
            PhMeter.Modules.Add(new[] { "Instrument", "pH meter PH60", "PH60", "1.2.0", PhMeterSerialNumber, "20.1.0.3" });
            PhMeter.Modules.Add(new[] { "Sensor", "pH module", "PHM", "1.0.4", "S000111222", "20.2.0.1" });
            _lan = new TcpBalance(PhMeter);
            LarsInstrument = new Instrument { InstrumentType = "DX40" };
            LarsInstrument.ModuleSerialNumbers[0] = LarsSerialNumber;
            LarsInstrument.ModuleSerialNumbers.Add("M987654321");
            _pty = new PtyInstrument(LarsInstrument);

            Store = new DsmStore { LocalFolder = _basePath + "DSM" };
            Store.User = new UserInformation { FirstName = "Ada", LastName = "Tech", TechnicianID = "T1", DSMVersion = "5.1" };
            Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSetAnalytics>True</SkillSetAnalytics></View1></Application></ApplicationSettings></DRM>";
            Store.Devices.Add(new Device { Id = 7, SerialNumber = PhMeterSerialNumber, ModelName = "PH60", ModelType = "pH meter", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1" });
            Store.Devices.Add(new Device { Id = 8, SerialNumber = LarsSerialNumber, ModelName = "DX40", ModelType = "Density meter", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S2" });
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = new Uri($"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/DSM/Arm/V1/");
            listener.Stop();
            _dsmServer = new DsmServerHost(Store, address);
            ArmService = new ArmServiceClient();
            ArmService.Endpoint.Address = new EndpointAddress(address);

            // As Bootstrapper.RunInternal builds it; the records are also kept here to be read.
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

        public string OutputPath { get; }

        public SicsBalance.Balance PhMeter { get; }

        public Instrument LarsInstrument { get; }

        public DsmStore Store { get; }

        public ArmServiceClient ArmService { get; }

        public DsmService DsmService { get; }

        public Container Container { get; }

        public Core.Core Core { get; }

        public Executor Executor { get; }

        public RecordLog Records { get; } = new RecordLog();

        /// <summary>
        /// Started and bound to DSM, connected to the pH meter at the address the user enters on the LAN connect screen:
        /// DSM knows it by its serial number and model, so the device class is loaded and its home screen started.
        /// </summary>
        public async Task ConnectPhMeterAsync()
        {
            await StartAsync();
            var connector = Core.Connectors.OfType<LanSicsConnector>().Single();
            var configuration = (LanConfiguration)connector.Configuration;
            configuration.Host = "127.0.0.1";
            configuration.Port = _lan.Port;
            await Core.ConnectAsync(CancellationToken.None, connector);
        }

        /// <summary>
        /// Started and bound to DSM, connected to the LARS instrument on its USB line.
        /// </summary>
        public async Task ConnectLarsInstrumentAsync()
        {
            await StartAsync();
            await Core.ConnectAsync(CancellationToken.None, new AnaUsbConnector(_pty.SlaveName));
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
        /// Waits until the condition holds (at most the seconds given).
        /// </summary>
        public static async Task Until(Func<bool> condition, int seconds = 5)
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
            _pty.Dispose();
            ArmService.Abort();
            _dsmServer.Dispose();
            Directory.Delete(_basePath, true);
        }

        private Task StartAsync()
        {
            Core.Initialize(Container, DsmService, DeploymentInfo, new Type[0], Executor);
            return Core.BindToDsm();
        }

        private static void Deploy(Type type, string folder)
        {
            File.Copy(type.Assembly.Location, folder + Path.GetFileName(type.Assembly.Location));
        }
    }

    /// <summary>
    /// The records the program made, each as its type (the full name of the class that made it) followed by the texts
    /// of its leaves.
    /// </summary>
    internal sealed class RecordLog : IRecordProcessor
    {
        public List<List<string>> Texts { get; } = new List<List<string>>();

        public Task ProcessAsync(Record.Record record, string deviceSerialNumber)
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
