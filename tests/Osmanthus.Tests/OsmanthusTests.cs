/*
 * Exercises the Osmanthus device class in the harness program, grouped by area: connection,
 * performance, operational tests, checklists, instrument data, reference material files and
 * certificate reports. Most tests connect, start an activity by type and run it with
 * Program.RunAsync. They then compare the Osmanthus executor state and the result. Failures are
 * forced by changing the instrument object's values (noise, baseline deviation, wavelength error,
 * stray light, dark current, failing parts or method work) before or between runs. CreateAsync in
 * ReferenceMaterialTests makes the reference material files that the wavelength, stray light and
 * photometric tests choose. Several tests read back the PDK database XML that activities write to
 * the certificate folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.Baseline;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.DarkCurrent;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.DataManager;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data.HistoryExport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BarcodeReader;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BaselineFlatness;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Diagnosis;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Drift;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.LidSensor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricAccuracy1A;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseNoRefFile;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SampleHolder;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Straylight;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SystemCheck;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_A;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_B;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.WavelengthAccuracy;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests
{
    /// <summary>
    /// Connection and first instrument exchange, for the default model and for Easy VIS.
    /// </summary>
    public class ConnectionTests
    {
        [Fact]
        public async Task Connect_LoadsTheEasyUvAndTheHomeScreenShowsTheInstrument()
        {
            // With no model given, the program connects as the Easy UV, which the device class
            // name below confirms.
            using (var program = new Program())
            {
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("OsmanthusEasyUv", program.Core.Context.DeviceInfo.Name);
                var home = (Device.EasyUv.HomeActivity.HomeActivity)program.Executor.CurrentActivity;
                // The home screen updates in the background. SpinUntil returns false after ten
                // seconds, which fails the assert instead of hanging the test.
                Assert.True(SpinWait.SpinUntil(() => home.IsUpdated, 10000));
                // Type, filter initialization and next service date are compared as one tuple, so
                // a mismatch shows all three.
                Assert.Equal(("Easy UV", 1, new DateTime(2021, 1, 1)), (home.InstrumentInfo.Type, home.FilterInitialization, home.NextServiceDate));
                Assert.True(home.ModelDesignationIsOk);
                // Builds one sequence from every item's display name plus each group's display
                // name.
                var menu = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items.Select(item => item.DisplayName).Concat(new[] { group.DisplayName }));
                // Menu names are resource keys with the Osmanthus: prefix. A key that reaches a
                // resource translates to its text, so any translated name still starting with the
                // prefix is an unresolved key.
                Assert.Equal(Properties.OsmanthusText.DriftTitle, Localization.LocalizationManager.Translate("Osmanthus:DriftTitle"));
                Assert.DoesNotContain(menu.Select(Localization.LocalizationManager.Translate), text => text.StartsWith("Osmanthus:"));
            }
        }

        [Fact]
        public async Task Diagnosis_EasyVis_SendsTheVisTaskAndRecordsTheEnergiesTheInstrumentMeasured()
        {
            using (var program = new Program("Easy VIS"))
            {
                await program.ConnectAsync();
                // Easy VIS must get its own diagnosis data type.
                var activity = await program.StartAsync<DiagnosisActivity>();
                Assert.IsType<Device.EasyVis.Diagnosis.EvisDiagnosisData>(activity.DiagnosisData);
                var values = activity.DiagnosisData.Values;
                // Nothing has been chosen yet, so the activity cannot proceed.
                Assert.False(activity.CanProceed());

                // Fixed-wavelength diagnosis at 546, entered as text just as in the screen's
                // field.
                values.DiagnosisTypeEnum.NewSelectedValue = EDiagType.eDiagType_Fix;
                values.FixedWavelengthProperty.NewValue = "546";
                await Program.RunAsync(activity);

                Assert.Equal((OsmanthusExecutorState.MethodFinishedState, ExecutorResult.Passed), (activity.OsmanthusExecutorState, activity.Result));
                // The task sent to the instrument is written as a PDK database file in the
                // certificate export folder. The second reference value of its first resource
                // holds the entered wavelength.
                var task = (ServiceTool_DiagnosisRecord)PdkDbUtility.LoadPdkDb(Path.Combine(CommonBaseConstants.CertificateExportStoragePath, "Servicetool_DIAG_Record.xml")).resources[0];
                Assert.Equal(546m, task.reference_values[1].diagWavelength.DecimalValue);
                // The diagnosis result folder must hold exactly one file, and its second line
                // starts with the 546 wavelength.
                Assert.Equal("546,999.50,1000", File.ReadAllLines(Directory.GetFiles(OsmanthusConstants.DiagnoseResultPath).Single())[1]);
            }
        }
    }

    /// <summary>
    /// The measuring tests and adjustments, run with the default Easy UV.
    /// </summary>
    public class PerformanceTests
    {
        [Fact]
        public async Task PhotometricNoiseOfAir_RunsTheMethodWithoutReferenceMaterialAndPassesWithinTheLimit()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<PhotometricNoiseNoRefFileTestActivity>();

                await Program.RunAsync(activity);

                Assert.Equal((OsmanthusExecutorState.MethodFinishedState, ExecutorResult.Passed), (activity.OsmanthusExecutorState, activity.Result));
                // The noise test without a reference file must leave the instrument's import file
                // list empty.
                Assert.Empty(program.Instrument.Files[Evteto.EFilesystem.KImport]);
                // Proceed from MethodFinishedState ends the activity in FinishedState.
                await activity.Proceed();
                Assert.Equal(OsmanthusExecutorState.FinishedState, activity.OsmanthusExecutorState);
            }
        }

        [Fact]
        public async Task PhotometricNoise_AboveTheLimit_Fails()
        {
            using (var program = new Program())
            {
                // The noise is raised before connecting, and the same method then fails.
                program.Instrument.Noise = 0.0007m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<PhotometricNoiseNoRefFileTestActivity>();

                await Program.RunAsync(activity);

                Assert.Equal((OsmanthusExecutorState.MethodFinishedState, ExecutorResult.Failed), (activity.OsmanthusExecutorState, activity.Result));
            }
        }

        [Fact]
        public async Task Drift_WithinTheLimit_Passes()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<DriftTestActivity>();

                await Program.RunAsync(activity);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
            }
        }

        [Fact]
        public async Task BaselineAdjustment_CorrectsABaselineTheFlatnessTestFailed()
        {
            using (var program = new Program())
            {
                // The baseline deviation is large enough to fail the first flatness test. The
                // adjustment then runs, and the same test passes afterwards.
                program.Instrument.BaselineDeviation = 0.005m;
                await program.ConnectAsync();
                var before = await program.StartAsync<BaselineFlatnessTestActivity>();
                await Program.RunAsync(before);
                Assert.Equal(ExecutorResult.Failed, before.Result);
                // Each activity is proceeded to its end before the next one is started from the
                // menu.
                await before.Proceed();

                var adjustment = await program.StartAsync<BaseLineAdjustmentActivity>();
                await Program.RunAsync(adjustment);
                Assert.Equal(ExecutorResult.Passed, adjustment.Result);
                await adjustment.Proceed();

                var after = await program.StartAsync<BaselineFlatnessTestActivity>();
                await Program.RunAsync(after);
                Assert.Equal(ExecutorResult.Passed, after.Result);
            }
        }

        [Fact]
        public async Task WavelengthAccuracy_MeasuresTheWavelengthsTheReferenceMaterialCertifies()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // The reference material file is created through its own screen first, and then
                // chosen for the test.
                var file = await ReferenceMaterialTests.CreateAsync(program, ReferenceMaterialType.WavelengthAccuracy);
                var activity = await program.StartAsync<WavelengthAccuracyTestActivity>();
                Choose(activity, file);

                await Program.RunAsync(activity);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // The results go to WavelengthAccuracy.xml in the certificate temp folder. The
                // single measured wavelength, 241.9, lies 0.3 from the 241.6 the reference
                // material file certifies.
                var results = (MFWavelengthAccuracyOutputRecord)PdkDbUtility.LoadPdkDb(Path.Combine(CommonBaseConstants.CertificateTempPath, "WavelengthAccuracy.xml")).resources[0];
                Assert.Equal(241.9m, results.main_results.output_list.Single().wavelength.DecimalValue);
            }
        }

        [Fact]
        public async Task WavelengthAccuracy_WavelengthsOffByMoreThanTheTolerance_Fails()
        {
            using (var program = new Program())
            {
                // Every wavelength is shifted by -1.5, so the test must fail.
                program.Instrument.WavelengthError = -1.5m;
                await program.ConnectAsync();
                var file = await ReferenceMaterialTests.CreateAsync(program, ReferenceMaterialType.WavelengthAccuracy);
                var activity = await program.StartAsync<WavelengthAccuracyTestActivity>();
                Choose(activity, file);

                await Program.RunAsync(activity);

                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }

        [Fact]
        public async Task StrayLight_IsJudgedAgainstTheLimitOfTheReferenceMaterial()
        {
            using (var program = new Program())
            {
                // A stray light of 0.4 is set before connecting, above the certified limit noted
                // below.
                program.Instrument.StrayLight = 0.4m;
                await program.ConnectAsync();
                var file = await ReferenceMaterialTests.CreateAsync(program, ReferenceMaterialType.StrayLight);
                var activity = await program.StartAsync<StraylightTestActivity>();
                Choose(activity, file);

                await Program.RunAsync(activity);

                // The default wavelength 340 nm certifies 0.10 %T.
                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }

        [Fact]
        public async Task PhotometricAccuracy1A_ComparesTheAbsorbanceWithTheCertifiedValues()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // The photometric file carries the two detail values CreateAsync enters for its
                // first certified row.
                var file = await ReferenceMaterialTests.CreateAsync(program, ReferenceMaterialType.PhotometricAccuracy);
                var activity = await program.StartAsync<PhotometricAccuracy1ATestActivity>();
                Choose(activity, file);

                await Program.RunAsync(activity);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                var results = (MFPhotometricAccuracyOutputRecord)PdkDbUtility.LoadPdkDb(Path.Combine(CommonBaseConstants.CertificateTempPath, "PhotometricAccuracy1A.xml")).resources[0];
                // The first measured value read back is 0.502.
                Assert.Equal(0.502m, results.main_results.output_list[0].measured_value.DecimalValue);
            }
        }

        /// <summary>
        /// Chooses a file as the file picker would: FileName takes the bare name and FullFileName
        /// takes the whole path, and the activity is given both.
        /// </summary>
        private static void Choose(ExecutorBaseActivity activity, string file)
        {
            activity.FileName = Path.GetFileName(file);
            activity.FullFileName = file;
        }
    }

    /// <summary>
    /// The hardware checks and the dark current adjustment, each run once passing and once failing.
    /// </summary>
    public class OperationalTests
    {
        /// <summary>
        /// Each operational test is paired with the part name the instrument reports as failed
        /// while that name is in FailingParts.
        /// </summary>
        [Theory]
        [InlineData(typeof(LidSensorTestActivity), "Lid")]
        [InlineData(typeof(BarcodeReaderTestActivity), "BarcodeReader")]
        [InlineData(typeof(SampleHolderTestActivity), "CuvetteHolder")]
        [InlineData(typeof(SystemCheckTestActivity), "LightSource")]
        [InlineData(typeof(UsbATestActivity), "RearUsb2")]
        [InlineData(typeof(UsbBTestActivity), "UsbB")]
        public async Task OperationalTest_PassesAndFailsWithThePartItChecks(Type test, string part)
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // The first run passes with all parts working. Proceed ends it, so the same test
                // can be started again.
                var passing = await Start(program, test);
                await Program.RunAsync(passing);
                Assert.Equal(ExecutorResult.Passed, passing.Result);
                await passing.Proceed();

                // Adding the part only between the runs makes the second run the only failing one.
                program.Instrument.FailingParts.Add(part);
                var failing = await Start(program, test);
                await Program.RunAsync(failing);
                Assert.Equal(ExecutorResult.Failed, failing.Result);
            }
        }

        [Fact]
        public async Task DarkCurrentAdjustment_PassesAndFailsWithTheDarkCurrentTheInstrumentMeasures()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var passing = await program.StartAsync<DarkCurrentAdjustmentActivity>();
                await Program.RunAsync(passing);
                Assert.Equal(ExecutorResult.Passed, passing.Result);
                await passing.Proceed();

                // A dark current of 2 makes the second adjustment fail.
                program.Instrument.DarkCurrent = 2m;
                var failing = await program.StartAsync<DarkCurrentAdjustmentActivity>();
                await Program.RunAsync(failing);
                Assert.Equal(ExecutorResult.Failed, failing.Result);
            }
        }

        [Fact]
        public async Task HistoryExport_CopiesTheInstrumentsHistoryIntoTheHistoryFolder()
        {
            using (var program = new Program())
            {
                // One history entry is added before connecting.
                program.Instrument.History.Add("Lamp replaced");
                await program.ConnectAsync();
                var activity = await program.StartAsync<HistoryExportActivity>();

                await Program.RunAsync(activity);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // The export folder must hold exactly one file, and its last line is that entry
                // after 3 and a comma.
                Assert.Equal("3,Lamp replaced", File.ReadAllLines(Directory.GetFiles(OsmanthusConstants.HistoryExportResultPath).Single()).Last());
            }
        }

        [Fact]
        public async Task InstrumentThatWritesNoResult_EndsTheTestInError()
        {
            using (var program = new Program())
            {
                // A method work that returns null leaves the instrument writing no result for any
                // method. The test must then end in ErrorState with an Error result, and Proceed
                // still reaches FinishedState.
                program.Instrument.MethodWork = (method, comment) => null;
                await program.ConnectAsync();
                var activity = await program.StartAsync<DriftTestActivity>();

                await Program.RunAsync(activity);

                Assert.Equal((OsmanthusExecutorState.ErrorState, ExecutorResult.Error), (activity.OsmanthusExecutorState, activity.Result));
                await activity.Proceed();
                Assert.Equal(OsmanthusExecutorState.FinishedState, activity.OsmanthusExecutorState);
            }
        }

        /// <summary>
        /// Activates the item of the given type with both the user and the enqueue flags. The cast
        /// throws if the activated activity is not an executor activity.
        /// </summary>
        private static async Task<ExecutorBaseActivity> Start(Program program, Type test)
        {
            var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == test.FullName);
            return (ExecutorBaseActivity)await program.Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
        }
    }

    /// <summary>
    /// The checklist activities: each is answered item by item or cancelled, and then the
    /// instrument must serve a new job.
    /// </summary>
    public class ChecklistTests
    {
        /// <summary>
        /// A checklist answered item by item finishes with its result; the functional checks hand the instrument
        /// back afterwards (finished or cancelled), so that the next job reaches it.
        /// </summary>
        [Theory]
        [InlineData(typeof(CheckList.VisualChecks.VisualChecksActivity), false)]
        [InlineData(typeof(CheckList.Cleaning.CleaningActivity), false)]
        [InlineData(typeof(CheckList.FunctionalChecks.FunctionalChecksActivity), false)]
        [InlineData(typeof(CheckList.FunctionalChecks.FunctionalChecksActivity), true)]
        public async Task Checklist_FinishesOnceEveryItemIsAnswered_AndTheInstrumentServesTheNextJob(Type checklist, bool cancel)
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == checklist.FullName);
                var activity = (ChecklistActivity)await program.Executor.ActivateActivityAsync(item, ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
                // Only a checklist still awaiting its start needs StartAsync before it can be
                // answered.
                if (activity.State == ChecklistActivityState.AwaitingStart)
                {
                    await activity.StartAsync();
                }

                if (cancel)
                {
                    // Cancelling through the executor replaces the answers here, covering the
                    // functional checks' cancel path.
                    await program.Executor.CancelAsync();
                }
                else
                {
                    // Every step gets its first option checked, so Finish can reach Finished.
                    foreach (var step in activity.Checklist)
                    {
                        step.Options.First().IsChecked = true;
                    }

                    await activity.Finish();
                    Assert.Equal(ChecklistActivityState.Finished, activity.State);
                }

                // A history export run afterwards must pass, which shows that the instrument was
                // released after the checklist finished or was cancelled.
                var next = await program.StartAsync<HistoryExportActivity>();
                await Program.RunAsync(next);
                Assert.Equal(ExecutorResult.Passed, next.Result);
            }
        }
    }

    /// <summary>
    /// Activities that edit one instrument property and write it through Execute.
    /// </summary>
    public class InstrumentDataTests
    {
        [Fact]
        public async Task SerialNumber_IsWrittenToTheInstrument()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SerialNumberActivity>();

                // Values are entered as text through the single string property and written by
                // Execute.
                activity.SingleStringProperty.NewValue = "B899999999";
                await Execute(activity);

                // The instrument's properties are keyed by protobuf property id, and the string
                // value must equal the entered serial.
                Assert.Equal("B899999999", program.Instrument.Properties[ProtobufInstrument.Osmanthus.SerialNumberProperty].ValueString);
            }
        }

        [Fact]
        public async Task ResetLampUsage_SetsTheLampUsageToZero()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ResetLampUsageActivity>();

                await Execute(activity);

                Assert.Equal(0, program.Instrument.Properties[ProtobufInstrument.Osmanthus.LampUsageProperty].ValueInt32);
            }
        }

        [Fact]
        public async Task OpticalUnitId_NotOfTenCharacters_IsRefusedAndNotWritten()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SetOpticalUnitIdActivity>();

                // Three characters set HasErrors at once, before any write.
                activity.SingleStringProperty.NewValue = "OU1";

                Assert.True(activity.SingleStringProperty.HasErrors);
                // Ten characters pass and are then written.
                activity.SingleStringProperty.NewValue = "OU00000042";
                await Execute(activity);
                Assert.Equal("OU00000042", program.Instrument.Properties[ProtobufInstrument.Osmanthus.OpticalUnitProperty].ValueString);
            }
        }

        [Fact]
        public async Task UvLampUsage_TakesOnlyWholeFlashCountsAndWritesThemAsNumber()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SetUvLampUsageActivity>();
                // The lamp usage read from the instrument appears as the text 1200.
                Assert.Equal("1200", activity.SingleStringProperty.CurrentValue);

                // A value that is not a whole number is flagged.
                activity.SingleStringProperty.NewValue = "12a";
                Assert.True(activity.SingleStringProperty.HasErrors);
                // 4500 is written and read back as an integer through ValueInt32.
                activity.SingleStringProperty.NewValue = "4500";
                await Execute(activity);

                Assert.Equal(4500, program.Instrument.Properties[ProtobufInstrument.Osmanthus.LampUsageProperty].ValueInt32);
            }
        }

        [Fact]
        public async Task ModelType_LostOnTheInstrument_IsRestoredFromTheDsmModel()
        {
            using (var program = new Program("Easy VIS"))
            {
                // The model type is emptied before connecting. The activity then opens in Editing,
                // and Execute writes Easy VIS back.
                program.Instrument.Properties[ProtobufInstrument.Osmanthus.ModelTypeProperty].ValueString = string.Empty;
                await program.ConnectAsync();
                var activity = await program.StartAsync<LoadModelTypeActivity>();

                Assert.Equal(ModifyDataState.Editing, activity.State);
                await Execute(activity);

                Assert.Equal("Easy VIS", program.Instrument.Properties[ProtobufInstrument.Osmanthus.ModelTypeProperty].ValueString);
            }
        }

        [Fact]
        public async Task ServiceDates_AreReadAndWrittenInTheInstrumentsTextFormat()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<BaseClasses.Data.ServiceDateBaseActivity>();
                // The service dates are read in the background. The wait ends at ReadyState or
                // fails after ten seconds.
                Assert.True(SpinWait.SpinUntil(() => activity.State == ServiceDateActivityState.ReadyState, 10000));
                Assert.Equal(new DateTime(2020, 1, 1), activity.LastServiceDate);

                // The next service date is set a year ahead. Finish writes it and also sets the
                // last service date to today.
                activity.NextServiceDate = DateTime.Today.AddDays(365);
                await activity.Finish();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // Only the first ten characters, the yyyy-MM-dd part, of the stored text are
                // compared.
                Assert.Equal(DateTime.Today.AddDays(365).ToString("yyyy-MM-dd"), program.Instrument.Properties[ProtobufInstrument.Osmanthus.NextServiceDateProperty].ValueString.Substring(0, 10));
                Assert.StartsWith(DateTime.Today.ToString("yyyy-MM-dd"), program.Instrument.Properties[ProtobufInstrument.Osmanthus.LastServiceDateProperty].ValueString);
            }
        }

        /// <summary>
        /// Runs a modify-data activity to its end. The handler is attached before Execute, so an
        /// early Completed is not missed, and TrySetResult allows repeated events. WhenAny against
        /// a ten-second delay fails the assert if Completed never fires. The state must then be
        /// Finished.
        /// </summary>
        private static async Task Execute(ModifyDataActivity activity)
        {
            var completed = new TaskCompletionSource<bool>();
            activity.Completed += (sender, e) => completed.TrySetResult(true);
            activity.Execute();
            Assert.Same(completed.Task, await Task.WhenAny(completed.Task, Task.Delay(10000)));
            Assert.Equal(ModifyDataState.Finished, activity.State);
        }
    }

    /// <summary>
    /// Reference material files made through the data management screen.
    /// </summary>
    public class ReferenceMaterialTests
    {
        [Fact]
        public async Task CreateWavelengthAccuracyFile_WritesTheCertifiedValuesOfTheSelectedModel()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var file = await CreateAsync(program, ReferenceMaterialType.WavelengthAccuracy);

                // The file name is made from the filter serial F123, the article id A7 and the
                // last service date that CreateAsync enters.
                Assert.Equal("F123_Servicetool_WA_A7_2024_03_05.xml", Path.GetFileName(file));
                // The written file must carry a valid checksum.
                Assert.True(PdkDbUtility.IsChecksumValid(file));
                var filter = (ServiceTool_WavelengthAccuracyFilterRecord)PdkDbUtility.LoadPdkDb(file).resources[0];
                Assert.Equal(("F123", EFilterType.eFilterType_WavelengthAccuracy), (filter.description_record.serial_id, filter.description_record.filter_type));
                var values = filter.reference_values.Single();
                Assert.Equal(EModelCompatibility.EUV, values.model_compatibility);
                // The EUV file holds one compatibility entry with one certified wavelength, 241.6.
                Assert.Equal(241.6m, values.reference_values.Single().DecimalValue);
            }
        }

        /// <summary>
        /// Creates a reference material file of the type through the reference material screen, with the EUV
        /// defaults, as the user does; returns its path.
        /// </summary>
        internal static async Task<string> CreateAsync(Program program, ReferenceMaterialType type)
        {
            // Starts the management screen for the type. Proceed with CreateNew opens the editor
            // in Editing.
            var activity = await program.StartAsync<ReferenceMaterialDataManagementActivity>();
            activity.ReferenceMaterialType = type;
            activity.ActivityFunction = TestEquipmentManagmentDataFunction.CreateNew;
            activity.Proceed();
            Assert.Equal(TestEquipmentDataManagementActivityState.Editing, activity.State);
            var description = activity.DescriptionData;
            // The serial and article id fields are found by their property name, which must equal
            // the resource text. Single fails if a label is absent or appears twice.
            description.StringInfo.Single(x => x.PropertyName == Properties.OsmanthusText.FilterSerialNumber).NewValue = "F123";
            description.StringInfo.Single(x => x.PropertyName == Properties.OsmanthusText.ArticleId).NewValue = "A7";
            description.CertificateDates.LastServiceDate = new DateTime(2024, 3, 5);
            description.CertificateDates.NextServiceDate = new DateTime(2026, 3, 5);
            // Wavelength accuracy needs the EUV compatibility; for photometric accuracy, the
            // second and third detail fields of the first certified row get values.
            if (type == ReferenceMaterialType.WavelengthAccuracy)
            {
                activity.WavelengthAccuracyData.ModelCompatibility.NewSelectedValue = EModelCompatibility.EUV;
            }

            if (type == ReferenceMaterialType.PhotometricAccuracy)
            {
                var certified = ((PhotometricAccuracyBaseValues)activity.PhotometricAccuracyData.ReferenceMaterialTable[0]).RemovableTableValues[0];
                var details = ((PhotometricWavelengthValue)certified.Property).WavelengthDetails;
                details[1].NewValue = "0.5000";
                details[2].NewValue = "0.0010";
            }

            // The path is built from the output folder and the new file name before Proceed saves
            // the file.
            var file = Path.Combine(activity.OutputPath, activity.NewFileName);
            activity.Proceed();
            Assert.Equal(TestEquipmentDataManagementActivityState.Finished, activity.State);
            // Cancelling ends the finished screen, so the caller can start the test activity next.
            await program.Executor.CancelAsync();
            return file;
        }
    }

    /// <summary>
    /// Storing and reading certificate reports, and the report steps of the maintenance workflow.
    /// </summary>
    public class CertificateReportTests
    {
        [Fact]
        public async Task StoredCertificate_IsFoundAgainForTheSameDevice_AndRejectedOnceChanged()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // A GUID in the temp file name keeps runs from sharing a file.
                var finished = Path.Combine(Path.GetTempPath(), "osmanthus-certificate-" + Guid.NewGuid().ToString("N") + ".xml");
                // A minimal finished report: one as-found baseline flatness table with a result
                // row and an empty row.
                File.WriteAllText(finished,
                    "<Report><Section Key=\"MergedTestResults\">" +
                    "<LabeledThreeColumnsTable Key=\"BaselineFlatnessAsFound\" Label=\"Baseline flatness\" Column1Label=\"Max deviation\" Column2Label=\"Limit\" Column3Label=\"Result\">" +
                    "<LabeledThreeColumnsRow Key=\"\" Label=\"190 - 1000 nm\" Column1=\"0.0004 A\" Column2=\"± 0.002 A\" Column3=\"Passed\" />" +
                    "<LabeledThreeColumnsRow Key=\"\" Label=\"\" Column1=\"\" Column2=\"\" Column3=\"\" />" +
                    "</LabeledThreeColumnsTable></Section></Report>");

                // Storing writes RawData_<device id>.xml with a checksum into the export folder,
                // so the temp source can be deleted.
                new OsmanthusCertificateReportStoreManager(program.Core).StoreCertificateReport(finished);
                File.Delete(finished);

                var stored = Path.Combine(CommonBaseConstants.CertificateExportStoragePath, $"RawData_{program.Core.Context.DsmDevice.Id}.xml");
                // The link must exist before the checksum and the data manager read the stored
                // file.
                LinkStoragePathAsWindowsReadsIt();
                Assert.True(PdkDbUtility.IsChecksumValid(stored));
                var data = new OsmanthusCertificateReportDataManager(program.Core, new NotSuspendedReport());
                // For this device the stored report is valid and lists baseline flatness among the
                // as-found results.
                Assert.True(data.ValidCertificateReportExists());
                Assert.True(data.TestResults[CertificateWorkflowSection.AsFound].ContainsKey(OsmanthusTest.BaselineFlatness));

                // Editing one value without renewing the checksum must make the stored report
                // invalid.
                File.WriteAllText(stored, File.ReadAllText(stored).Replace("0.0004 A", "0.0001 A"));
                Assert.False(new OsmanthusCertificateReportDataManager(program.Core, new NotSuspendedReport()).ValidCertificateReportExists());
                // The stored file is removed, so other tests find no stored certificate.
                File.Delete(stored);
            }
        }

        [Fact]
        public async Task ReportScreens_AreBuiltWithTheOsmanthusReportHandler()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var certificate = await program.StartAsync<Certification.CertificateReport.CreateCertificate.CreateCertificateActivity>();
                Assert.Equal(CommonBaseClasses.Properties.CommonBaseClassesText.CreateCertificateReportTitle, certificate.Name);
                // The handler is a private field of the base activity, so it is read by reflection
                // to check its exact type.
                var handler = typeof(CommonBaseClasses.Certification.CertificateReport.CreateCertificate.AnaNewDevicesCreateCertificateBaseActivity)
                    .GetField("_customerReportFileHandler", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(certificate);
                Assert.IsType<CustomerReportFileHandler.CustomerReportFileHandler>(handler);
                // Cancelled so the next activity can be started.
                await program.Executor.CancelAsync();

                var next = await program.StartAsync<Maintenance.MaintenanceReport.ContinueOrSuspend.ContinueOrSuspendActivity>();
                Assert.Equal(Properties.OsmanthusText.ContinueOrSuspendTitle, next.Name);
            }
        }

        [Fact]
        public async Task ContinueAfterTheAsFoundTests_PutsTheirResultsIntoTheReportAndStartsANewTestEntry()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // The drift test runs inside the maintenance report whose handler the continue
                // step holds.
                var report = await RunInMaintenanceReportAsync<Maintenance.MaintenanceReport.ContinueOrSuspendAsFound.ContinueOrSuspendAsFoundActivity>(program);

                var next = await program.StartAsync<Maintenance.MaintenanceReport.ContinueOrSuspendAsFound.ContinueOrSuspendAsFoundActivity>();
                // Checks the option of the Continue next-step item. The cast throws for any item
                // that is not a define-next-steps item.
                next.Checklist.Single(item => ((WorkflowBase.Report.DefineNextSteps.DefineNextStepsItem)item).RelatedEnumResult == WorkflowBase.Report.DefineNextSteps.NextStepResult.Continue).Options.First().IsChecked = true;
                await next.Finish();

                Assert.False(next.HasChecksumError);
                var ids = MainContentIds(report);
                // The drift test's entry, its results read from the result file, and the marker that starts the next tests.
                Assert.Equal(2, ids.Count(id => id == OsmanthusTest.PhotometricDrift.ToString()));
                // The test start marker must follow the last drift entry.
                Assert.True(ids.IndexOf(TypeOfControl.TestStart.ToString()) > ids.LastIndexOf(OsmanthusTest.PhotometricDrift.ToString()));
            }
        }

        [Fact]
        public async Task MaintenanceReport_TakesTheResultsOfTheTestsRunSinceTheLastStep()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var report = await RunInMaintenanceReportAsync<Maintenance.MaintenanceReport.CreateCertificate.CreateMaintenanceReportActivity>(program);

                var create = await program.StartAsync<Maintenance.MaintenanceReport.CreateCertificate.CreateMaintenanceReportActivity>();
                // Creating the report takes in the drift results without a checksum error and ends
                // in Created.
                await create.ProceedAsync();

                Assert.Equal((false, WorkflowBase.CreateRecord.CreateRecordState.Created), (create.HasChecksumError, create.State));
                Assert.Equal(2, MainContentIds(report).Count(id => id == OsmanthusTest.PhotometricDrift.ToString()));
                // Creating the report also leaves no drift file in the certificate temp folder.
                Assert.Empty(Directory.GetFiles(CommonBaseConstants.CertificateTempPath, "*Drift*"));
            }
        }

        /// <summary>
        /// Starts the maintenance report that the workflow keeps (through the report handler the step T is given) and
        /// runs an as-found drift test in it; returns the handler.
        /// </summary>
        private static async Task<ICustomerReportFileHandler> RunInMaintenanceReportAsync<T>(Program program) where T : class
        {
            // Step T is started only to take its report handler and is then cancelled. The handler
            // gets a new maintenance file before the drift test writes into it.
            var step = await program.StartAsync<T>();
            // GetField on typeof(T) with NonPublic does not return private fields declared on base
            // classes, so T itself must declare the field.
            var report = (ICustomerReportFileHandler)typeof(T).GetField("_customerReportFileHandler", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(step);
            await program.Executor.CancelAsync();
            report.CreateFile(TypeOfReport.Maintenance);
            var test = await program.StartAsync<DriftTestActivity>();
            test.SetCustomerReportFileHandler(report);
            await Program.RunAsync(test);
            await test.Proceed();
            return report;
        }

        /// <summary>
        /// Walks the report's top-level children and keeps those of class MainContent. It collects
        /// each child's item id in order, so callers can count entries and compare positions.
        /// </summary>
        private static List<string> MainContentIds(ICustomerReportFileHandler report)
        {
            var content = report.GetActCustomerReport();
            return Enumerable.Range(0, content.getNoOfChildren()).Select(content.getChild).Where(item => item.getClassName() == "MainContent")
                .SelectMany(main => Enumerable.Range(0, main.getNoOfChildren()).Select(i => main.getChild(i).getItemId())).ToList();
        }

        /// <summary>
        /// The export path of 006 holds backslashes: here (Mono on Linux) they are part of one folder name, while
        /// XmlDocument.Load(path), which the data manager uses, reads them as separators. A link from the separated
        /// path to that folder makes both name the same folder, as they do on Windows.
        /// </summary>
        private static void LinkStoragePathAsWindowsReadsIt()
        {
            var folder = CommonBaseConstants.CertificateExportStoragePath;
            var separated = folder.Replace('\\', '/');
            // Nothing is done when the path holds no backslash or the separated path already
            // exists.
            if (separated == folder || Directory.Exists(separated))
            {
                return;
            }

            // Creates the parent of the separated path, so ln can place the link there.
            Directory.CreateDirectory(Path.GetDirectoryName(separated));
            // ln -s makes the separated path point at the folder whose name holds the backslashes.
            // WaitForExit keeps the caller from reading before the link exists.
            using (var link = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ln", $"-s \"{folder}\" \"{separated}\"") { UseShellExecute = false }))
            {
                link.WaitForExit();
            }
        }

        /// <summary>
        /// The report file handler of a workflow that was not suspended (only what the data manager asks).
        /// </summary>
        private sealed class NotSuspendedReport : ICustomerReportFileHandler
        {
            /// <summary>
            /// The members the data manager does not call throw. Only the report type (RawData) and
            /// WasSuspended (false) answer, and setting the report type does nothing.
            /// </summary>
            public void AddDataToFile<Section>(Section objectToAdd) => throw new NotSupportedException();
            public void DeleteFile(TypeOfReport typeOfReport) => throw new NotSupportedException();
            public void CreateFile(TypeOfReport typeOfReport) => throw new NotSupportedException();
            public Task CreateDefReportXmlAsync() => throw new NotSupportedException();
            public CustomerReportFunctions.CustomerReport GetActCustomerReport() => throw new NotSupportedException();
            public void SetActTypeOfCustomerReport(TypeOfReport reportType) { }
            public TypeOfReport GetActTypeOfCustomerReport() => TypeOfReport.RawData;
            public bool WasSuspended() => false;
        }
    }
}
