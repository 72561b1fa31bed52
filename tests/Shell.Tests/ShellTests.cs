/*
 * Drives the shell's Program from outside, the way the shell does. Each test builds a Program and
 * either initializes or starts it. It then works the core, the connect view model, the
 * identification dialog or the settings view model, and checks the state they leave behind. Tests
 * given the build's program folder read the real device class files and connectors; the others use
 * the default Program constructor. Every Program is disposed at the end of its test. Tests run one
 * at a time, because the language test writes Settings.Default and a folder under the base
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Core.Tests;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Shell.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Shell.Tests
{
    public class ShellTests
    {
        /// <summary>
        /// The folder the build lays out for LARSIII.exe, with its Extension folders.
        /// </summary>
        private static readonly string ProgramFolder = typeof(ShellTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "LarsOutputPath").Value;

        [Fact]
        public void Start_OnTheBuildsProgramFolder_ReadsEveryDeviceClassFindsEveryConnectorAndChoosesTheDefault()
        {
            // Passing the build's output folder makes the device classes and connectors come from
            // that folder's layout, not from the default Program's.
            using (var program = new Program(programFolder: ProgramFolder))
            {
                // Only Initialize is called, not StartAsync, which is why the expected state is
                // Initialized.
                program.Initialize();

                Assert.Equal(CoreState.Initialized, program.Core.CoreState);
                Assert.Equal("Default", program.Core.DefaultDeviceInfo.Name);
                // Collects the Name of every DeviceModel element in every XML file of the device
                // class folder, so a file listing two models adds two names.
                string[] models = Directory.GetFiles(program.DeploymentInfo.DeviceClassPath, "*.xml").SelectMany(file => XDocument.Load(file).Descendants("DeviceModel").Select(model => (string)model.Element("Name"))).ToArray();
                Assert.Contains("Checkweigher", models);
                // The serial number is empty, so this checks only that each listed model yields a
                // device the core supports.
                Assert.All(models, model => Assert.True(program.Core.IsSupportedDevice(program.DsmService.CreateDsmServiceFromModelNameAndSerialNr(model, ""))));
                // Names are sorted ordinally, so the comparison does not depend on the order the
                // connectors were found in; a connector added to or removed from the build must be
                // added to or removed from this list.
                Assert.Equal(
                    new[] { "AnaUsbConnector", "CheckweigherConnector", "G5EthernetConnector", "JalraRioRs232Connector", "LanSicsConnector", "Rs2321200SicsConnector", "Rs232SicsConnector", "ServiceModeRs232SicsConnector", "SevenServiceRs232Connector", "SevenServiceUsbConnector", "UsbSicsConnector" },
                    program.Core.Connectors.Select(c => c.GetType().Name).OrderBy(name => name, StringComparer.Ordinal));
            }
        }

        [Fact]
        public async Task Connect_OnTheBuildsProgramFolder_OffersTheCheckweigherWithItsSupportedModels()
        {
            using (var program = new Program(programFolder: ProgramFolder))
            {
                // Written into the store before StartAsync, so the data is already there when
                // start-up runs.
                program.Store.RightsManagementData["T1"] = @"<DRM><UserDetails><DefaultServiceProvider>Service One</DefaultServiceProvider></UserDetails><ApplicationSettings><Application Name=""Lars III"">
  <View1 Name=""Skill Sets""><SkillSet81000181>True</SkillSet81000181></View1></Application></ApplicationSettings></DRM>";
                await program.StartAsync();
                var viewModel = new ConnectActivityViewModel(program.Core, program.EventNotifier, program.Container.GetInstance<IMediaManager>());

                // Connector is null for options not tied to one connector, hence the
                // null-conditional call; Single fails unless exactly one option uses
                // CheckweigherConnector.
                ConnectOption checkweigher = viewModel.ConnectOptions.Single(option => option.Connector?.GetType().Name == "CheckweigherConnector");
                Assert.IsType<ConnectOptionCheckweigher>(checkweigher);
                Assert.Equal("Connect to checkweigher", checkweigher.Name);
            }
        }

        [Fact]
        public async Task Connect_WithNoDeviceAttached_TellsTheUserToCheckTheInstrument()
        {
            // The default Program has no program folder given, and the assertion below expects
            // exactly two options from it.
            using (var program = new Program())
            {
                await program.StartAsync();
                var viewModel = new ConnectActivityViewModel(program.Core, program.EventNotifier, program.Container.GetInstance<IMediaManager>());

                // One option connects through every connector that needs no configuration, one per connector that does.
                Assert.Equal(new[] { LarsText.ConnectDevice, "Test LAN connector" }, viewModel.ConnectOptions.Select(option => option.Name));
                // By the assertion above, the first option is the ConnectDevice one.
                ConnectOption connectDevice = viewModel.ConnectOptions.First();
                Assert.True(viewModel.ConnectCommand.CanExecute(connectDevice));

                viewModel.ConnectCommand.Execute(connectDevice);
                // The connect attempt runs asynchronously, so this polls Instruction up to 100
                // times at 50 ms, about 5 seconds; if it never gets set, the equality check below
                // fails on the empty value.
                for (int i = 0; i < 100 && string.IsNullOrEmpty(viewModel.Instruction); i++)
                {
                    await Task.Delay(50);
                }

                // The expected text is the attempt-error format filled with the long
                // check-instrument message.
                Assert.Equal(string.Format(Calralio.Properties.Text.ConnectionAttemptError, Core.Properties.CoreText.CheckInstrumentIfConnectedLong), viewModel.Instruction);
                // After the failed attempt the core is back in Ready, not left connecting.
                Assert.Equal(CoreState.Ready, program.Core.CoreState);
            }
        }

        [Fact]
        public async Task OfflineDevice_IsLoadedAsTheUserIdentifiesIt()
        {
            using (var program = new Program())
            {
                await program.StartAsync();
                // The device is loaded offline before the dialog initializes, so the dialog shows
                // the offline identification text.
                program.Core.LoadDeviceOffline();
                var dialog = new IdentificationRequestViewModel(program.Core, program.DsmService);
                int finished = 0;
                // FinishInteraction is counted, not just flagged, so the assertions below can
                // require that the dialog finished exactly once.
                dialog.FinishInteraction = () => finished++;
                await dialog.Initialize();
                Assert.Equal(LarsText.DeviceIdentificationOfflineInfo, dialog.Content);

                // Typing the serial number starts the lookup, as the view's binding does; it ends clearing the selection.
                int lookups = 0;
                // Only SelectedDevice changes count; every other property change adds zero. The
                // lookup ends by clearing the selection, so the first such change marks its end.
                dialog.PropertyChanged += (sender, e) => lookups += e.PropertyName == nameof(dialog.SelectedDevice) ? 1 : 0;
                dialog.SerialNumber = Program.SerialNumber;
                // Same bounded poll as above, about 5 seconds at most, until the lookup has raised
                // the change.
                for (int i = 0; i < 100 && lookups == 0; i++)
                {
                    await Task.Delay(50);
                }

                // Single requires the lookup for Program.SerialNumber to have returned exactly one
                // device.
                dialog.SelectedDevice = dialog.Devices.Single();
                Assert.Equal("Lab One", dialog.SelectedDevice.DsmCustomer.Name);
                dialog.AcceptCommand.Execute();

                // Accepting both confirms the dialog and finishes it once.
                Assert.True(finished == 1 && dialog.Confirmed);

                // As the shell does when the dialog is confirmed; the dialog, closed, stays confirmed.
                await program.Core.ConfirmDeviceIdentification(dialog.SelectedDevice);
                // Checked again after the core's confirmation, to show that it neither finishes
                // the dialog a second time nor clears Confirmed.
                Assert.True(finished == 1 && dialog.Confirmed);

                // An offline-identified device leaves the core Disconnected, with a TestDevice as
                // context device, no connection and the home activity current.
                Assert.Equal(CoreState.Disconnected, program.Core.CoreState);
                Assert.IsType<TestDevice>(program.Core.Context.Device);
                Assert.Null(program.Core.Connection);
                Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
            }
        }

        [Fact]
        public async Task SerialNumberTypedOn_TheEarlierLookupAnsweringLast_LeavesTheListOfTheTypedSerial()
        {
            // The Program is never started here; the dialog only needs the core and the held DSM
            // service.
            using (var program = new Program())
            {
                // Wrapping the real service lets the test decide when, and in what order, each
                // serial number lookup answers.
                var dsm = new HeldDsmService(program.DsmService);
                var dialog = new IdentificationRequestViewModel(program.Core, dsm);
                // The device the second lookup will answer with, built by the real service for the
                // test's model and serial number.
                IDsmDevice device = program.DsmService.CreateDsmServiceFromModelNameAndSerialNr(Program.Model, Program.SerialNumber);

                // "SN" and then "SN1" typed; off the test's context each lookup ends as its answer comes.
                await Task.Run(() => { dialog.SerialNumber = "SN"; dialog.SerialNumber = Program.SerialNumber; });
                // Answers[0] belongs to "SN" and Answers[1] to the full serial, in the order
                // typed. The newer lookup is answered first, then the older one with an empty
                // array. The assertion shows that the older, late answer does not replace the
                // list.
                dsm.Answers[1].SetResult(new[] { device });
                dsm.Answers[0].SetResult(new IDsmDevice[0]);

                // Same checks reference identity: the list must hold the very device given to the
                // newer lookup.
                Assert.Same(device, dialog.Devices.Single());
            }
        }

        /// <summary>
        /// The DSM service whose device lookups answer only when the test sets their answers, in the order asked.
        /// </summary>
        private sealed class HeldDsmService : IDsmService
        {
            /// <summary>
            /// Every member except GetDsmDevices is passed through to this wrapped service.
            /// </summary>
            private readonly IDsmService _dsm;

            public HeldDsmService(IDsmService dsm)
            {
                _dsm = dsm;
            }

            /// <summary>
            /// One completion source per GetDsmDevices call, appended in call order and never
            /// removed, so the test completes lookups by index.
            /// </summary>
            public List<TaskCompletionSource<IDsmDevice[]>> Answers { get; } = new List<TaskCompletionSource<IDsmDevice[]>>();

            public Task<IDsmSession> GetDsmSessionAsync() => _dsm.GetDsmSessionAsync();

            /// <summary>
            /// The serial number is ignored: each call only records a new pending answer and
            /// returns its task, which stays incomplete until the test sets it.
            /// </summary>
            public Task<IDsmDevice[]> GetDsmDevices(string serialNumber)
            {
                Answers.Add(new TaskCompletionSource<IDsmDevice[]>());
                // The source just added is the last one, so its index is Count - 1.
                return Answers[Answers.Count - 1].Task;
            }

            public IDsmDevice CreateDsmServiceFromModelNameAndSerialNr(string modelName, string serialNr) => _dsm.CreateDsmServiceFromModelNameAndSerialNr(modelName, serialNr);
        }

        [Fact]
        public async Task IdentificationCancelled_ClosesTheDialogOnceAsTheDeviceIsUnloaded()
        {
            using (var program = new Program())
            {
                await program.StartAsync();
                program.Core.LoadDeviceOffline();
                var dialog = new IdentificationRequestViewModel(program.Core, program.DsmService);
                int finished = 0;
                dialog.FinishInteraction = () => finished++;
                await dialog.Initialize();

                // Cancel finishes the dialog without confirming it.
                dialog.CancelCommand.Execute();
                // As the shell does when the dialog is not confirmed.
                await program.Core.UnloadDeviceAsync(System.Threading.CancellationToken.None);

                // Unloading the offline device returns the core to Ready, and the dialog has still
                // finished only once.
                Assert.Equal(CoreState.Ready, program.Core.CoreState);
                Assert.True(finished == 1 && !dialog.Confirmed);
            }
        }

        [Fact]
        public void Settings_SaveTheChosenLanguageForTheNextStart()
        {
            // A "de" folder with an empty resources file under the base directory; the Single
            // below needs the language list to offer exactly one entry with code "de".
            string language = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "de");
            // Recorded before creating the folder, so the finally block deletes only a folder this
            // test made.
            bool madeLanguage = !Directory.Exists(language);
            Directory.CreateDirectory(language);
            File.WriteAllText(Path.Combine(language, "LARSIII.resources.dll"), "");
            // The saved language is restored in the finally block, so the test does not change the
            // language of the next start.
            string saved = Settings.Default.Language;
            try
            {
                var settings = new SettingsViewModel();
                bool finished = false;
                settings.FinishInteraction = () => finished = true;
                settings.SelectedLanguage = settings.SupportedLanguages.Single(l => l.Item2 == "de");

                settings.SaveAndCloseCommand.Execute();
                // Reload reads the persisted value back, so the assertion checks what was saved
                // and not only the value in memory.
                Settings.Default.Reload();

                Assert.Equal("de", Settings.Default.Language);
                Assert.True(finished);
            }
            finally
            {
                Settings.Default.Language = saved;
                Settings.Default.Save();
                // The file is always deleted; the folder only when this test created it, as a
                // folder that was already there may hold other files.
                File.Delete(Path.Combine(language, "LARSIII.resources.dll"));
                if (madeLanguage)
                {
                    Directory.Delete(language);
                }
            }
        }
    }
}
