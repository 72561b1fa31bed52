using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Balance.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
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

namespace PRIRONOR.Calralio.Tests.Harness
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views, as the balance families' tests build it: a
    /// deployment laid out as the build lays it (the device class files of the test output with the family's
    /// assemblies in Extension\Device, the libraries several devices share in Extension\Shared, the connectors in
    /// Extension\Connector), the DSM stand-in holding what the family's program puts into <see cref="Store"/>, and the
    /// family's SICS stand-in on loopback, reached through the LAN connect screen's settings.
    /// </summary>
    internal abstract class BalanceProgram : IDisposable
    {
        /// <summary>
        /// The balance libraries every balance family builds on, for Extension\Shared.
        /// </summary>
        protected static readonly Type[] BalanceLibraries = { typeof(Balance.IBalance), typeof(Sics.Balance.CompactBalance), typeof(WorkflowBase.Workflow.TestChapterType), typeof(Sics.ISicsClient) };

        private readonly DsmServerHost _dsmServer;
        private readonly TcpBalance _lan;

        static BalanceProgram()
        {
            // Mono's WCF holds pool threads while the DSM stand-in's host listens and while the program's DSM client waits
            // for its answer, more than the pool starts with during a connect; Mono adds threads to a starved pool only
            // slowly, the more slowly the busier the machine. Threads at hand from the start keep the program's own work
            // from waiting behind them.
            ThreadPool.SetMinThreads(64, 64);
        }

        /// <param name="name">The start of the name of the run's folder in the temporary folder.</param>
        /// <param name="devices">The family's assembly files, for Extension\Device.</param>
        /// <param name="shared">The library files, for Extension\Shared.</param>
        /// <param name="instrument">The state of the SICS stand-in.</param>
        /// <param name="connectors">The connector files, for Extension\Connector; null for the SICS connectors.</param>
        /// <param name="records">The record service joined; null for the program's own with its XML record processor.</param>
        /// <param name="userFolder">The user's folders (XDG_CONFIG_HOME); null for a folder of the run.</param>
        protected BalanceProgram(string name, IEnumerable<string> devices, IEnumerable<string> shared, SicsBalance.Balance instrument,
            IEnumerable<string> connectors = null, IRecordService records = null, string userFolder = null)
        {
            BasePath = Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", userFolder ?? BasePath + "User");
            DeploymentInfo = new DeploymentInfo(BasePath);
            foreach (string folder in new[] { DeploymentInfo.DeviceClassPath, DeploymentInfo.SharedPath, DeploymentInfo.ConnectorPath, DeploymentInfo.ToolsPath })
            {
                Directory.CreateDirectory(folder);
            }

            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extension", "Device")))
            {
                CopyDeviceClass(file, DeploymentInfo.DeviceClassPath + Path.GetFileName(file));
            }

            Deploy(devices, DeploymentInfo.DeviceClassPath);
            Deploy(shared, DeploymentInfo.SharedPath);
            Deploy(connectors ?? FilesOf(typeof(LanSicsConnector)), DeploymentInfo.ConnectorPath);

            Instrument = instrument;
            _lan = new TcpBalance(Instrument);
            Store = new DsmStore { LocalFolder = BasePath + "DSM" };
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
            if (records == null)
            {
                records = RecordService = new RecordService(Core);
                RecordService.AddProcessor(new XmlRecordProcessor(Core, ArmService));
            }

            Container.Inject(typeof(IRecordService), records);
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
        /// The program's record service; null where another was joined.
        /// </summary>
        public RecordService RecordService { get; }

        /// <summary>
        /// The device container the core built for the loaded device class (the context keeps it to itself).
        /// </summary>
        public IContainer Device => (IContainer)Core.Context.GetType().GetProperty("Container", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Core.Context);

        /// <summary>
        /// The run's folder, deleted at the end.
        /// </summary>
        protected string BasePath { get; }

        /// <summary>
        /// Started and bound to DSM, and connected to the instrument at the address the user enters on the LAN connect
        /// screen: DSM knows it by its serial number and model, so its device class is loaded and its home screen started.
        /// </summary>
        public virtual async Task ConnectAsync()
        {
            await StartCoreAsync();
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
        /// From now on the view model of each screen is made as the shell makes it: when the executor's current activity
        /// changes, once per activity (the shell's view model locator keeps them so).
        /// </summary>
        public Dictionary<IModel, IViewModel> MakeScreens()
        {
            var screens = new Dictionary<IModel, IViewModel>();
            Executor.PropertyChanged += (sender, e) =>
            {
                var activity = Executor.CurrentActivity;
                if (e.PropertyName == nameof(Executor.CurrentActivity) && activity != null && !screens.ContainsKey(activity))
                {
                    screens.Add(activity, Core.RetrieveInstance<IViewModel>(activity.GetType().FullName + "ViewModel", "activity", activity));
                }
            };
            return screens;
        }

        /// <summary>
        /// From the maintenance dashboard now shown, the step that <paramref name="next"/> picks on the dashboard's screen is
        /// started there and done on its own screen, and so on until the final steps are done; they are given back.
        /// </summary>
        public async Task<IActivity> DoStepsUntilFinalStepsAsync(Dictionary<IModel, IViewModel> screens, Func<MaintenanceActivityViewModel, Workflow.IWorkflowItem> next)
        {
            var overview = Executor.CurrentActivity;
            var dashboard = (MaintenanceActivityViewModel)screens[overview];
            IActivity activity = null;
            while (!(activity is FinalStepsActivity))
            {
                int made = screens.Count;
                dashboard.StartStepCommand.Execute(next(dashboard));
                await Until(() => screens.Count > made, 30);
                activity = Executor.CurrentActivity;
                await DoStepAsync(activity, screens[activity]);
                await Until(() => Executor.CurrentActivity == overview, 30);
            }

            return activity;
        }

        /// <summary>
        /// Does the step on its screen as the technician does: a checklist is started and each item checked off (as passed,
        /// the final steps as done), a sensitivity test run with the reference weight on the pan, the service data (the technician's
        /// name from DSM) taken as proposed; then Finish.
        /// </summary>
        public async Task DoStepAsync(IActivity activity, IViewModel screen)
        {
            switch (screen)
            {
                case ChecklistActivityViewModel checklistScreen:
                    var checklist = (ChecklistActivity)activity;
                    await PressUntilTakenAsync(checklistScreen.ProceedCommand, () => checklist.State != ChecklistActivityState.AwaitingStart);
                    await Until(() => checklist.State == ChecklistActivityState.Started || checklist.State == ChecklistActivityState.ReadyToFinish, 30);
                    foreach (var option in checklist.Checklist.SelectMany(item => item.Options.Where(option => option.RelatedResult == ExecutorResult.Passed).Take(1)))
                    {
                        option.IsChecked = true;
                    }

                    await Until(() => checklistScreen.ProceedCommand.CanExecute(), 30);
                    checklistScreen.ProceedCommand.Execute();
                    break;
                case SensitivityTestBaseActivityViewModel testScreen:
                    var test = (SensitivityTestBaseActivity)activity;
                    await PressUntilTakenAsync(testScreen.ProceedCommand, () => test.State != SensitivityState.AwaitingSettingsConfirmation);
                    await Until(() => test.State == SensitivityState.AwaitingLoad, 30);
                    Instrument.LoadGram = test.TestWeight.Gram;
                    await Until(() => test.State == SensitivityState.AwaitingWeightTakeoverRequest && testScreen.ProceedCommand.CanExecute(), 30);
                    testScreen.ProceedCommand.Execute();
                    await Until(() => test.State == SensitivityState.ReadyToFinish && testScreen.ProceedCommand.CanExecute(), 30);
                    Instrument.LoadGram = 0m;
                    testScreen.ProceedCommand.Execute();
                    break;
                case ServiceProviderActivityViewModel providerScreen:
                    await Until(() => providerScreen.ProceedCommand.CanExecute(), 30);
                    providerScreen.ProceedCommand.Execute();
                    break;
                case ServiceTechnicianActivityViewModel technicianScreen:
                    await Until(() => technicianScreen.ServiceTechnicianName != null && technicianScreen.ProceedCommand.CanExecute(), 30);
                    technicianScreen.ProceedCommand.Execute();
                    break;
                case ServiceDateActivityViewModel dateScreen:
                    await Until(() => dateScreen.ProceedCommand.CanExecute(), 30);
                    dateScreen.ProceedCommand.Execute();
                    break;
            }
        }

        /// <summary>
        /// A button (Start, or Proceed through a run's steps) is pressed again, while it is enabled, until the screen, which may
        /// still be activating its step, has taken it.
        /// </summary>
        public static Task PressUntilTakenAsync(Prism.Commands.DelegateCommand command, Func<bool> taken)
        {
            return Until(() =>
            {
                if (!taken() && command.CanExecute())
                {
                    command.Execute();
                }

                return taken();
            }, 30);
        }

        /// <summary>
        /// The instrument is switched off: its line is dropped.
        /// </summary>
        public virtual void SwitchOffInstrument()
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

        /// <summary>
        /// Runs the workflow's checklist steps in turn as the operator does on their screens: starts each from the workflow,
        /// proceeds, checks every item with the option of that result and proceeds to finish.
        /// </summary>
        public async Task CheckOffAsync(Workflow.WorkflowExecutable workflow, ExecutorResult result, params Workflow.IWorkflowItem[] steps)
        {
            foreach (var step in steps)
            {
                workflow.StartItem(step);
                var activity = (Activity.Checklist.ChecklistActivity)workflow.CurrentActivity;
                await Until(() => Executor.CurrentActivity == activity);
                var screen = (Activity.Checklist.ChecklistActivityViewModel)Core.RetrieveInstance<IViewModel>(activity.GetType().FullName + "ViewModel", "activity", activity);
                screen.ProceedCommand.Execute();
                await Until(() => activity.State == Activity.Checklist.ChecklistActivityState.Started);
                screen.CheckAllCommand.Execute(screen.ChecklistOptions.First(option => option.RelatedResult == result));
                screen.ProceedCommand.Execute();
                await Until(() => activity.State == Activity.Checklist.ChecklistActivityState.Finished);
            }
        }

        /// <summary>
        /// Runs the linearity differential test as the operator does, until it is ready to finish: confirms the empty pan,
        /// puts the test weight (its mass on a preload step given, else the test weight) on each preload, takes it off
        /// for the next preload, and has each weight taken over. Where the undo hook asks it for a step (by its number), the
        /// step's preload reading is undone instead, and nothing is loaded until the test has taken the undo.
        /// </summary>
        public async Task RunLinearityDifferentialAsync(LinearityDifferentialTestActivity activity, decimal testWeightGram, Func<decimal, decimal> massOnPreload = null, Func<int, bool> undo = null)
        {
            var undoing = false;
            await Until(() =>
            {
                var state = activity.State;
                undoing &= state == LinearityTestState.AwaitingTestWeightLoad;
                switch (state)
                {
                    case LinearityTestState.AwaitingPanEmptyConfirmation:
                        activity.ConfirmPanEmpty();
                        break;
                    case LinearityTestState.AwaitingTestWeightLoad:
                        if (!undoing && undo?.Invoke(activity.LinTestResult.CurrentMeasurement.Number.Value) == true)
                        {
                            undoing = true;
                            activity.Undo();
                        }
                        else if (!undoing)
                        {
                            Instrument.LoadGram = activity.PreloadStepWeight.Gram + (massOnPreload?.Invoke(activity.PreloadStepWeight.Gram) ?? testWeightGram);
                        }

                        break;
                    case LinearityTestState.AwaitingPreloadMove:
                        // The test weight comes off for the next preload.
                        Instrument.LoadGram = activity.PreloadStepWeight.Gram - testWeightGram;
                        break;
                    case LinearityTestState.AwaitingPreload:
                        Instrument.LoadGram = activity.PreloadStepWeight.Gram;
                        break;
                    case LinearityTestState.AwaitingTestWeightTakeoverRequest:
                    case LinearityTestState.AwaitingPreloadWeightTakeoverRequest:
                        try
                        {
                            activity.TakeWeight();
                        }
                        catch (InvalidOperationException)
                        {
                        }

                        break;
                }

                return state == LinearityTestState.ReadyToFinish;
            }, 60);
        }

        /// <summary>
        /// The operator of a linearity adjustment puts each load (gram) on the pan and waits for the screen's step that follows it.
        /// </summary>
        public async Task LoadEachWeight(LinearityBaseAdjustmentActivity activity, params object[] loadsAndSteps)
        {
            for (int i = 0; i < loadsAndSteps.Length; i += 2)
            {
                Instrument.LoadGram = (decimal)loadsAndSteps[i];
                await Until(() => activity.State == (LinearityState)loadsAndSteps[i + 1]);
            }
        }

        public virtual void Dispose()
        {
            Core.Connection?.Dispose();
            SwitchOffInstrument();
            ArmService.Abort();
            _dsmServer.Dispose();
            Directory.Delete(BasePath, true);
        }

        /// <summary>
        /// Started as the bootstrapper starts the core, and bound to DSM.
        /// </summary>
        protected Task StartCoreAsync()
        {
            Core.Initialize(Container, DsmService, DeploymentInfo, new Type[0], Executor);
            return Core.BindToDsm();
        }

        /// <summary>
        /// Mono has no WPF: a view fails to load the first time the device registry asks about it, and is then taken
        /// as a type of no interface. The first device load of the run would fail on it, so a family's program asks
        /// about the types of its assemblies once, before that load.
        /// </summary>
        protected static void WarmUp(IEnumerable<Assembly> assemblies)
        {
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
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

        protected static IEnumerable<string> FilesOf(params Type[] types) => types.Select(type => type.Assembly.Location);

        /// <summary>
        /// The signed-in DSM user, with the service provider and skill sets its rights management data give.
        /// </summary>
        protected void SignIn(string skills, string firstName = "Ada", string lastName = "Tech", string technicianId = "T1", string serviceProvider = "Service One")
        {
            Store.User = new UserInformation { FirstName = firstName, LastName = lastName, TechnicianID = technicianId, DSMVersion = "5.1" };
            Store.RightsManagementData[technicianId] = @"<DRM><UserDetails><DefaultServiceProvider>" + serviceProvider + @"</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets"">" + skills + "</View1></Application></ApplicationSettings></DRM>";
        }

        /// <summary>
        /// The type data in DSM's file distribution: the type definition sets ("TB" lines), the texts, then the other data sets.
        /// </summary>
        protected void WriteTypeData(IEnumerable<string> typeDefinitions, params string[] dataSets)
        {
            string folder = Path.Combine(Store.LocalFolder, "FileDistribution", "Calralio");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "mfmt.txt"), string.Join("\n",
                new[] { "// \"DBEXTRACT\"" }.Concat(typeDefinitions).Concat(new[] { "TXT", "PAD 1" }).Concat(dataSets).Concat(new[] { "// \"V-FAMILY\"" })));
        }

        protected virtual void CopyDeviceClass(string file, string target)
        {
            File.Copy(file, target);
        }

        private static void Deploy(IEnumerable<string> files, string folder)
        {
            foreach (string file in files)
            {
                string target = folder + Path.GetFileName(file);
                if (!File.Exists(target))
                {
                    File.Copy(file, target);
                }
            }
        }
    }

    /// <summary>
    /// The records the program made, each as its type (the full name of the class that made it), its task name where
    /// the log is asked to keep it, and the texts of its leaves.
    /// </summary>
    internal sealed class RecordTexts : IRecordProcessor
    {
        private readonly bool _taskNames;

        public RecordTexts(bool taskNames = false)
        {
            _taskNames = taskNames;
        }

        public List<List<string>> Texts { get; } = new List<List<string>>();

        public Task ProcessAsync(Record.Record record, string deviceSerialNumber)
        {
            var texts = new List<string> { record.Type };
            if (_taskNames)
            {
                texts.Add(record.ActivityName);
            }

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
