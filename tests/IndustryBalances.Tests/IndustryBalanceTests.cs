/*
 * Exercises the industrial balance support of the program against a simulated instrument reached
 * through the Program harness. The tests cover connecting and the home screen, the live balance
 * display tool, and the mass comparator as-found, as-left and certificate chapters. They also run
 * three adjustments and the certificate repeatability, linearity and eccentricity tests. The
 * adjustment and certificate tests share one pattern: configure the DSM store and instrument,
 * connect, start the activity without awaiting its run, and act as the user by setting the load or
 * calling TakeWeight. Each polls until ReadyToFinish, then calls Finish and only afterwards awaits
 * the run. McCertificateTestTests.Configure also serves the linearity adjustment test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.IndustryBalances.BalanceDisplay;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Test.Eccentricity.MC;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential.MC;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.External;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.ExternalCombined;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalMandatory;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalOptional;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalCombinedMandatory;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.Test.Eccentricity.McCertificate;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential.McCertificate;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.Tests.Harness;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.MC;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.McCertificate;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest.Mc;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest.Mc;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using Xunit;

namespace PRIRONOR.Calralio.Balance.IndustryBalances.Tests
{
    /// <summary>
    /// Checks what the balance reports after connecting, and how models are classed as approved.
    /// </summary>
    public class HomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheIndustrialBalanceAndItsHomeScreenShowsTheTerminalsIdentification()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("IndustryBalances", program.Core.Context.DeviceInfo.Name);
                var device = Assert.IsType<IndustryBalance>(program.Core.Context.Device);
                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                // These values come from the simulated instrument; the capacity in the instrument
                // type text (220.0000 g) is what the display overload test goes past.
                Assert.Equal("T60 220.0000 g", home.InstrumentType);
                Assert.Equal("1.10", home.SwVersion);
                Assert.Equal("10.2.0.7.1", home.Tdnr);
                Assert.Equal(Program.SerialNumber, home.SerialNumber);
                // The device reads the unit from the weights of a reading, the serial number from the components.
                Assert.Equal(Unit.Gram, await device.GetHostUnitAsync(CancellationToken.None));
                Assert.Equal(Program.SerialNumber, await device.GetSerialNumberAsync(CancellationToken.None));
            }
        }

        [Fact]
        public async Task BalanceKnowingNeitherCellIdCommand_FailsTheCellIdRead()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var balance = (IBalance)program.Core.Context.Device;

                // The read is expected to fail only after both commands were sent, as the two
                // following asserts show.
                await Assert.ThrowsAsync<Sics.SyntaxErrorException>(() => balance.GetCellIdAsync(CancellationToken.None));

                Assert.Contains("XP0361", program.Instrument.ReceivedLines);
                Assert.Contains("XP0305", program.Instrument.ReceivedLines);
            }
        }

        [Fact]
        public void OnlyModelsEndingInAnApprovalMarkAreApproved_AModelIsNeeded()
        {
            var decomposer = new ModelDecomposer();

            // A model counts as approved when it ends in "/A" or "/AC"; "/AX" does not count.
            Assert.True(decomposer.IsApprovedModel("IB60/A"));
            Assert.True(decomposer.IsApprovedModel("IB60/AC"));
            Assert.False(decomposer.IsApprovedModel("IB60/AX"));
            // An empty model string throws ArgumentNullException, not ArgumentException, so an
            // empty model counts as missing.
            Assert.Throws<ArgumentNullException>(() => decomposer.IsApprovedModel(""));
        }
    }

    public class BalanceDisplayTests
    {
        /// <summary>
        /// Formats with four decimals in the current culture, so 12.5 becomes "12.5000 g" (with the
        /// culture's decimal separator), matching the view model's own text.
        /// </summary>
        private static string Grams(decimal gram) => gram.ToString("F4", CultureInfo.CurrentCulture) + " g";

        /// <summary>
        /// Starts the tool by its full type name and takes the single running instance. It waits
        /// for the first reading so the callers never see a null CurrentWeight.
        /// </summary>
        private static async Task<BalanceDisplay.BalanceDisplay> StartDisplayAsync(Program program)
        {
            await program.Core.StartToolAsync(typeof(BalanceDisplay.BalanceDisplay).FullName);
            var display = program.Core.RunningTools.OfType<BalanceDisplay.BalanceDisplay>().Single();
            await Program.Until(() => display.CurrentWeight != null);
            return display;
        }

        [Fact]
        public async Task Display_ShowsTheNetAndTareWeightOfTheReading_TareMovesTheLoadIntoTheTare()
        {
            using (var program = new Program())
            {
                // The load is set before connecting, so the first reading is already 12.5 g with
                // no tare.
                program.Instrument.LoadGram = 12.5m;
                await program.ConnectAsync();
                var display = await StartDisplayAsync(program);
                var viewModel = new BalanceDisplayViewModel(display);
                Assert.Equal(Grams(12.5m), viewModel.DisplayText);
                Assert.Equal("T: " + Grams(0m), viewModel.TareWeightText);

                // After taring, the 12.5 g load moves into the tare. Raising the load to 15 g then
                // gives a net of 15 − 12.5 = 2.5 g, which the test waits for before checking the
                // texts.
                await display.TareAsync();
                await Program.Until(() => display.CurrentTareWeight.Reading.Gram == 12.5m);
                program.Instrument.LoadGram = 15m;
                await Program.Until(() => display.CurrentWeight.Reading.Gram == 2.5m);

                Assert.Equal(Grams(2.5m), viewModel.DisplayText);
                Assert.Equal("T: " + Grams(12.5m), viewModel.TareWeightText);
                // The stable symbol is expected to stay hidden for these readings.
                Assert.False(viewModel.IsInStableSymbolVisible);
                // Stopping the tool by its full type name must set its ToolState to Stopped.
                program.Core.StopTool(typeof(BalanceDisplay.BalanceDisplay).FullName);
                Assert.Equal(ToolState.Stopped, display.ToolState);
            }
        }

        [Fact]
        public async Task Display_LoadOverTheCapacityShowsOverload_BalanceRefusingTheReadingGoesOffline()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var display = await StartDisplayAsync(program);
                var viewModel = new BalanceDisplayViewModel(display);

                // 300 g is over the 220 g capacity, so the reading's LoadRange becomes Overload
                // and the display shows the overload text instead of a weight.
                program.Instrument.LoadGram = 300m;
                await Program.Until(() => display.CurrentWeight.LoadRange == LoadRange.Overload);
                Assert.Equal(Text.Overload, viewModel.DisplayText);

                // With Industrial false the simulated balance no longer gives readings. The
                // display goes Offline, shows that no value is available and disables its tare
                // command.
                program.Instrument.Industrial = false;
                await Program.Until(() => display.State == BalanceDisplayState.Offline);
                Assert.Equal(Text.NoValueAvailable, viewModel.DisplayText);
                Assert.False(viewModel.TareCommand.CanExecute());
                program.Core.StopTool(typeof(BalanceDisplay.BalanceDisplay).FullName);
            }
        }
    }

    public class MassComparatorTests
    {
        [Fact]
        public async Task AsFoundWorkflow_ChainsTheCertificateAndTheFamilysTestsMandatoryRepeatabilityFirst()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                // The result of StartExecutableAsync is cast to the concrete executable so its
                // chapters can be read.
                var workflow = (McAsFoundTestExecutable)await program.StartExecutableAsync<McAsFoundTestExecutable>();

                var items = workflow.Chapters.Single().Items;
                // Item 0 is the certificate item; the tests follow it, so the asserts below skip
                // it.
                Assert.IsType<CertificateWorkflowItem>(items[0]);
                Func<Type, string> name = program.Core.GetActivityDisplayName;
                // The repeatability pair appears twice. The first pair is mandatory and the second
                // optional, followed by the eccentricity, linearity and sensitivity tests, all
                // optional.
                Assert.Equal(new[]
                {
                    name(typeof(ExternalRepeatabilityAbaTestActivity)), name(typeof(ExternalRepeatabilityCombinedTestActivity)),
                    name(typeof(ExternalRepeatabilityAbaTestActivity)), name(typeof(ExternalRepeatabilityCombinedTestActivity)),
                    name(typeof(McEccentricityTestActivity)), name(typeof(McLinearityDifferentialTestActivity)), name(typeof(McSensitivityTestActivity))
                }, items.Skip(1).Select(item => item.Name));
                Assert.Equal(new[] { true, true, false, false, false, false, false }, items.Skip(1).Select(item => item.IsMandatory));
            }
        }

        [Fact]
        public async Task AsLeftWorkflow_OfAnAdjustedBalanceOffersTheTestsAtOnceTheMandatoryOnesNext()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var workflow = (McAsLeftTestExecutable)await program.StartExecutableAsync<McAsLeftTestExecutable>();

                var chapter = workflow.Chapters.Single();
                Assert.Equal(Balance.Properties.Text.AsLeftTestMCWorkflowTitle, chapter.Name);
                Func<Type, string> name = program.Core.GetActivityDisplayName;
                // Only the two mandatory repeatability tests are marked as next, yet every item,
                // optional ones included, can be started at once.
                Assert.Equal(new[] { name(typeof(ExternalRepeatabilityAbaTestActivity)), name(typeof(ExternalRepeatabilityCombinedTestActivity)) },
                    chapter.Items.Where(item => item.IsNext).Select(item => item.Name));
                Assert.Equal(new[] { true, true, false, false, false, false, false }, chapter.Items.Select(item => item.IsMandatory));
                Assert.All(chapter.Items, item => Assert.True(workflow.CanStartItem(item)));
            }
        }

        [Fact]
        public async Task CertificateChapter_HoldsTheFinishedTestsInTheChaptersOrderWithTheirResults()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // Nothing of the balance workflows asks for the certificate chapter yet: the factory is made with the
                // program's activity factory, which names the items after the device class file.
                ICertificateTestChapterFactory factory = new Report.CertificateReport.McCertificateTestChapterFactory(program.Core, null, program.Core);

                // The dictionary lists sensitivity first, but the chapter puts repeatability
                // first. The items follow the chapter's order, not the dictionary's, and each
                // carries the result given for its test.
                var chapter = factory.CreateTestChapter(new Dictionary<object, ExecutorResult>
                {
                    [MassComparatorTest.McSensitivity] = ExecutorResult.Passed,
                    [MassComparatorTest.McExternalRepeatabilityAbaMandatory] = ExecutorResult.Failed,
                });

                Assert.Equal(new[] { program.Core.GetActivityDisplayName(typeof(McCertificateExternalRepeatabilityAbaMandatoryTestActivity)),
                    program.Core.GetActivityDisplayName(typeof(McCertificateSensitivityTestActivity)) }, chapter.Items.Select(item => item.Name));
                Assert.Equal(ExecutorResult.Failed, chapter.Items[0].Result);
                Assert.Equal(ExecutorResult.Passed, chapter.Items[1].Result);
                // Only the mandatory repeatability item is flagged mandatory; an empty result
                // dictionary gives an empty chapter.
                Assert.Equal(new[] { true, false }, chapter.Items.Select(item => item.IsMandatory));
                Assert.Empty(factory.CreateTestChapter(new Dictionary<object, ExecutorResult>()).Items);
            }
        }
    }

    public class StandardAdjustmentTests
    {
        /// <summary>
        /// The standard adjustment from the adjustments menu: the balance, with DSM's sensitivity reference weight on
        /// the pan, adjusts with it, and the user finishes the adjustment.
        /// </summary>
        [Fact]
        public async Task StandardAdjustment_AdjustsTheBalanceWithTheDsmReferenceWeightOnThePan()
        {
            using (var program = new Program())
            {
                // The single stored device gets the manufacturer "M". The model configuration
                // added below uses the same model name and manufacturer and carries the 200 g
                // sensitivity reference weight.
                var device = program.Store.Devices.Single();
                device.Manufacturer = "M";
                device.DeviceConfigurationWeighingData = new DSM.Arm.V1.DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" };
                program.Store.WeighingConfigurations.Add(new DsmServer.ModelWeighingConfiguration
                {
                    ModelName = Program.Model,
                    Manufacturer = "M",
                    Configuration = new DSM.Arm.V1.ConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g",
                        Sensitivity = new DSM.Arm.V1.ConfigurationSensitivity { ReferenceWeight = 200m, Tolerance = 0.002m, WeightClass = "E2" } }
                });
                // The balance starts with a sensitivity error and 200 g on the pan. After the
                // adjustment the error is 0 and one entry is in the adjustment history.
                program.Instrument.SensitivityError = 0.0002m;
                program.Instrument.LoadGram = 200m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<StandardAdjustmentActivity>();

                // The run is started but not awaited. The test waits for ReadyToFinish, checks the
                // result and awaits the run only after Finish.
                var run = activity.StartAsync();
                await Program.Until(() => activity.State == StandardAdjustmentState.ReadyToFinish);

                Assert.Equal(ExecutorResult.Success, activity.Result);
                // The test expects a received line ending in 200, the same figure as the
                // configured reference weight.
                Assert.Contains("XP0603 200", program.Instrument.ReceivedLines);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Single(program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;
                Assert.Equal(StandardAdjustmentState.Finished, activity.State);
            }
        }
    }

    public class LinearityAdjustmentTests
    {
        /// <summary>
        /// The linearity adjustment from the adjustments menu with its first method (three points, external): the
        /// balance asks for the operator's two weights of half its capacity one after the other and for taking them off,
        /// and lists the adjustment with the deviation it corrected at the capacity.
        /// </summary>
        [Fact]
        public async Task LinearityAdjustment_RunsTheThreePointMethodWithTheOperatorsWeightsAndListsTheCorrection()
        {
            using (var program = new Program())
            {
                // Repeatability is passed as null; only the linearity configuration with a 200 g
                // maximum is given.
                McCertificateTestTests.Configure(program, null, new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 100m, Tolerance = 0.0002m, MaxCap = 200m });
                program.Instrument.SensitivityError = 0.0005m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<Balance.Adjustment.Linearity.LinearityAdjustmentActivity>();

                var run = activity.StartAsync();
                // The loads below are set only once this line has reached the instrument.
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0622 2"));
                // Each load is set in turn, and the test waits for the state it should cause
                // before setting the next. First one 110 g weight, then both (220 g, the
                // capacity), then one again, then the empty pan. 110 g is half of the 220 g
                // capacity, and the order matters because each state waits for its own load.
                foreach (var (load, state) in new[] { (110m, LinearityState.PushedPanCorrect), (220m, LinearityState.PushPan), (110m, LinearityState.PutWeightTwoCorrect), (0m, LinearityState.ReadyToFinish) })
                {
                    program.Instrument.LoadGram = load;
                    await Program.Until(() => activity.State == state);
                }

                Assert.Equal(ExecutorResult.Ok, activity.Result);
                // The test weight the activity used is 110 g, the one weight of the steps above.
                Assert.Equal(110m, activity.TestWeight.Gram);
                Assert.Equal("1 external 0.1100", program.Instrument.AdjustmentHistory.Single());
                activity.Finish();
                await run;
            }
        }
    }

    public class InternalServiceSensitivityAdjustmentTests
    {
        [Fact]
        public async Task InternalServiceSensitivityAdjustment_AdjustsWithTheBuiltInWeightWithoutSwitchingMode()
        {
            using (var program = new Program())
            {
                // A small sensitivity error is set before connecting; the internal adjustment must
                // bring it to 0 and send its command to the balance.
                program.Instrument.SensitivityError = 0.0001m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<InternalServiceSensitivityAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish);

                // This adjustment reports Passed, where the standard adjustment reports Success
                // and the linearity adjustment reports Ok.
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Contains("XP0602", program.Instrument.ReceivedLines);
                activity.Finish();
                await run;
            }
        }
    }

    public class McCertificateTestTests
    {
        /// <summary>
        /// DSM's weighing configuration of the balance model with the given repeatability.
        /// </summary>
        internal static void Configure(Program program, DSM.Arm.V1.ConfigurationRepeatability repeatability, DSM.Arm.V1.ConfigurationLinearity linearity = null,
            DSM.Arm.V1.ConfigurationEccentricity eccentricity = null)
        {
            var device = program.Store.Devices.Single();
            device.Manufacturer = "M";
            device.DeviceConfigurationWeighingData = new DSM.Arm.V1.DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" };
            program.Store.WeighingConfigurations.Add(new DsmServer.ModelWeighingConfiguration
            {
                ModelName = Program.Model,
                Manufacturer = "M",
                Configuration = new DSM.Arm.V1.ConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g", Repeatability = repeatability, Linearity = linearity, Eccentricity = eccentricity }
            });
        }

        /// <summary>
        /// The user's part of a test cycle: the test weight of 100 g put on and taken off as asked, and each reading
        /// taken over at once instead of waiting for the stabilization time, until the test is done.
        /// </summary>
        private static Task WeighAsync(Program program, RepeatabilityAbaBaseTestActivity activity) => BalanceProgram.Until(() =>
        {
            // Until polls this body, and each pass acts on the state it finds. Unload sets 0 g,
            // load sets 100 g and either takeover request calls TakeWeight. Other states are left
            // to the activity.
            switch (activity.State)
            {
                case RepeatabilityState.AwaitingTestWeightUnload:
                    program.Instrument.LoadGram = 0m;
                    break;
                case RepeatabilityState.AwaitingTestWeightLoad:
                    program.Instrument.LoadGram = 100m;
                    break;
                case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
                case RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest:
                    // An InvalidOperationException from TakeWeight is ignored, and the next poll
                    // looks at the state again.
                    try
                    {
                        activity.TakeWeight();
                    }
                    catch (InvalidOperationException)
                    {
                    }

                    break;
            }

            // True ends the polling once the activity waits to be finished.
            return activity.State == RepeatabilityState.ReadyToFinish;
        }, 20);

        /// <summary>
        /// Starts the certificate repeatability test on a connected balance with the model's repeatability configured
        /// and the certificate report created, and weighs two cycles of it as the user.
        /// </summary>
        private static async Task<(T Activity, ICustomerReportFileHandler Files, Task Run)> WeighTwoCyclesAsync<T>(Program program)
            where T : RepeatabilityAbaBaseTestActivity
        {
            // The 100 g reference weight matches the 100 g that WeighAsync puts on the pan.
            Configure(program, new DSM.Arm.V1.ConfigurationRepeatability { ReferenceWeight = 100m, Tolerance = 0.0002m, Points = 5, McStabilisationTimeValue = 30 });
            await program.ConnectAsync();
            var files = program.Device.GetInstance<ICustomerReportFileHandler>();
            // The certificate report is created before the activity starts, so the finished test
            // can be written into it.
            files.CreateFile(TypeOfReport.MassComparatorCertificate);
            var activity = await program.StartAsync<T>();
            // Two cycles are requested before the run starts.
            activity.RepeatTestSettings.NumberOfTestsRequested = 2;
            var run = activity.StartAsync();
            // Settings are confirmed after the run has started, then the test waits for the
            // pan-empty prompt before confirming it. Confirming earlier would skip the state the
            // run waits in.
            activity.ConfirmSettings();
            await Program.Until(() => activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation);
            activity.ConfirmPanEmpty();

            await WeighAsync(program, activity);
            return (activity, files, run);
        }

        /// <summary>
        /// Optional certificate A-B-A test: the pan zeroed, the test weight put on, taken over by the user before the
        /// stabilization time runs out and taken off for each cycle; the pass is recorded and written to the customer report.
        /// </summary>
        [Fact]
        public async Task ExternalRepeatabilityAbaOptional_WeighsTheCyclesAndReportsThePassUnderItsOptionalTestType()
        {
            using (var program = new Program())
            {
                var (activity, files, run) = await WeighTwoCyclesAsync<McCertificateExternalRepeatabilityAbaOptionalTestActivity>(program);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains("Z", program.Instrument.ReceivedLines);
                activity.Finish();
                await run;
                // The test's section is found under the report's content node by the test's enum
                // name as its id.
                var section = files.GetActCustomerReport().getChild(CustomerReport.Contentindex).getChildById(MassComparatorTest.McExternalRepeatabilityAbaOptional.ToString());
                Assert.Equal(Text.RepeatabilityAbaOptional, section.getTitle());
                Assert.Equal(ExecutorResult.Passed.ToString(), section.getValue());
                // The measurements node holds one child more than the test recorded measurements.
                Assert.Equal(activity.RepeatTestResult.ReadOnlyTestMeasurements.Count + 1, section.getChildById(ReportItemId.Measurements.ToString()).getNoOfChildren());
            }
        }

        /// <summary>
        /// Mandatory certificate combined test: each cycle reads the empty pan and then the test weight; the pass of both
        /// the absolute and the A-B-A check is recorded and written to the customer report under the mandatory test type.
        /// </summary>
        [Fact]
        public async Task ExternalRepeatabilityCombinedMandatory_ReadsTheEmptyPanAndTheTestWeightEachCycleAndReportsTheSuccess()
        {
            using (var program = new Program())
            {
                var (activity, files, run) = await WeighTwoCyclesAsync<McCertificateExternalRepeatabilityCombinedMandatoryTestActivity>(program);

                // The combined test reports Succeeded, not Passed as the A-B-A test does.
                Assert.Equal(ExecutorResult.Succeeded, activity.Result);
                activity.Finish();
                await run;
                var section = files.GetActCustomerReport().getChild(CustomerReport.Contentindex).getChildById(MassComparatorTest.McExternalRepeatabilityCombinedMandatory.ToString());
                Assert.Equal(Text.RepeatabilityCombinedMandatory, section.getTitle());
                Assert.Equal(ExecutorResult.Succeeded.ToString(), section.getValue());
            }
        }

        /// <summary>
        /// Certificate linearity differential test: on each preload step (0 g and 100 g of the 200 g tested) the preload,
        /// the test weight on it and the preload again are read, each taken over by the user and once more after the
        /// stabilization time began; the pass is written to the customer report.
        /// </summary>
        [Fact]
        public async Task LinearityDifferential_ReadsTheTestWeightOnEachPreloadStepAndReportsThePass()
        {
            using (var program = new Program())
            {
                Configure(program, new DSM.Arm.V1.ConfigurationRepeatability { ReferenceWeight = 100m, Tolerance = 0.0002m, Points = 5, McStabilisationTimeValue = 30 },
                    new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 100m, Tolerance = 0.0002m, MaxCap = 200m });
                await program.ConnectAsync();
                var files = program.Device.GetInstance<ICustomerReportFileHandler>();
                files.CreateFile(TypeOfReport.MassComparatorCertificate);
                var activity = await program.StartAsync<McCertificateLinearityDifferentialTestActivity>();
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                await Program.Until(() => activity.State == LinearityTestState.AwaitingPanEmptyConfirmation);
                activity.ConfirmPanEmpty();

                await BalanceProgram.Until(() =>
                {
                    string state = activity.State.ToString();
                    // States are matched by name, so every state whose name starts with the load
                    // prefix counts, and so does the takeover request.
                    bool testWeightOn = state.StartsWith("AwaitingTestWeightLoad", StringComparison.Ordinal) || activity.State == LinearityTestState.AwaitingTestWeightTakeoverRequest;
                    // Load = preload step + 100 g while the test weight is on. With the 100 g
                    // preload step that gives 200 g, the configured maximum; with no step yet it
                    // is 0 g.
                    program.Instrument.LoadGram = (activity.PreloadStepWeight?.Gram ?? 0m) + (testWeightOn ? 100m : 0m);
                    // Every state with "TakeoverRequest" in its name gets TakeWeight, so the
                    // preload readings are taken over too.
                    if (state.Contains("TakeoverRequest"))
                    {
                        activity.TakeWeight();
                    }

                    return activity.State == LinearityTestState.ReadyToFinish;
                }, 30);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // Only numbered measurements are compared; their preload step weights must be 0 g
                // and then 100 g.
                Assert.Equal(new decimal?[] { 0m, 100m }, activity.LinTestResult.TestMeasurements.Where(m => m.Number != null)
                    .Select(m => ((McLinearityDifferentialTestMeasurement)m).PreLoadStepWeight?.Gram));
                activity.Finish();
                await run;
                var section = files.GetActCustomerReport().getChild(CustomerReport.Contentindex).getChildById(MassComparatorTest.McLinearityDifferential.ToString());
                Assert.Equal(ExecutorResult.Passed.ToString(), section.getValue());
            }
        }

        /// <summary>
        /// Certificate eccentricity test: the test weight put on the center and the corners in turn and taken off in
        /// between, each reading taken over by the user as the stabilization time begins; the acceptance is written to the
        /// customer report.
        /// </summary>
        [Fact]
        public async Task Eccentricity_ReadsTheTestWeightOnEachPositionAndReportsTheAcceptance()
        {
            using (var program = new Program())
            {
                Configure(program, new DSM.Arm.V1.ConfigurationRepeatability { ReferenceWeight = 100m, Tolerance = 0.0002m, Points = 5, McStabilisationTimeValue = 30 },
                    eccentricity: new DSM.Arm.V1.ConfigurationEccentricity { ReferenceWeight = 100m, Tolerance = 0.0005m });
                await program.ConnectAsync();
                var files = program.Device.GetInstance<ICustomerReportFileHandler>();
                files.CreateFile(TypeOfReport.MassComparatorCertificate);
                var activity = await program.StartAsync<McCertificateEccentricityTestActivity>();
                // Three measurements are requested here, and the result must show three finished.
                activity.Settings.NumberOfTestsRequested = 3;
                var run = activity.StartAsync();
                activity.ConfirmSettings();
                await Program.Until(() => activity.State == EccentricityState.AwaitingPanEmptyConfirmation);
                activity.ConfirmEmptyPan();

                await BalanceProgram.Until(() =>
                {
                    string state = activity.State.ToString();
                    // Load states put 100 g on the pan and unload states take it off; only the
                    // name prefix decides.
                    if (state.StartsWith("AwaitingLoad", StringComparison.Ordinal) || state.StartsWith("AwaitingUnload", StringComparison.Ordinal))
                    {
                        program.Instrument.LoadGram = state.StartsWith("AwaitingLoad", StringComparison.Ordinal) ? 100m : 0m;
                    }
                    else if (state.StartsWith("AwaitingWeightTakeoverRequest", StringComparison.Ordinal) && activity.State != EccentricityState.AwaitingWeightTakeoverRequestNoValidWeight)
                    {
                        activity.TakeWeight();
                    }

                    return activity.State == EccentricityState.ReadyToFinish;
                }, 30);

                // The eccentricity test reports Accepted, and that same value is written as the
                // section's value.
                Assert.Equal(ExecutorResult.Accepted, activity.Result);
                Assert.Equal(3, activity.McEccTestResult.NumberOfTestMeasurementsFinished);
                activity.Finish();
                await run;
                var section = files.GetActCustomerReport().getChild(CustomerReport.Contentindex).getChildById(MassComparatorTest.McEccentricity.ToString());
                Assert.Equal(ExecutorResult.Accepted.ToString(), section.getValue());
            }
        }
    }
}
