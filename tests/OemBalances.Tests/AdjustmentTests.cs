using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.FactoryZero;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.OemBalances.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using Xunit;
using ExternalServiceAdjustment = PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Sensitivity.ExternalService.IExternalServiceSensitivityAdjustment;
using FactoryZeroError = PRIRONOR.Calralio.Balance.Adjustment.FactoryZero.EErrorType;
using PbkLinearityAdjustment = PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Linearity.ILinearityAdjustment;

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    public class LinearityAdjustmentTests
    {
        /// <summary>
        /// The WMS menu's three-point external service linearity switches to service mode, takes the method from the
        /// balance's setting block 7 (1: three points, external) and runs the balance's adjustment ("XP0605"), whose steps
        /// follow as the operator loads the weights one by one and takes them off.
        /// </summary>
        [Fact]
        public async Task WmsThreePointExternalServiceLinearityAdjustmentFromTheMenu_RunsTheBalancesMethodInServiceMode()
        {
            using (var program = WmsProgram())
            {
                await program.ConnectAsync();
                program.Instrument.SettingBlocks[7] = 1;
                program.Instrument.SensitivityError = 0.001m;
                var activity = await program.StartAsync<Calralio.Balance.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0605"));
                await program.LoadEachWeight(activity, 110m, LinearityState.PreparingTest, 220m, LinearityState.PreparingAdjustment, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(LinearityMethod.ThreePointExternal, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.MeasureOk, activity.Result);
                Assert.True(program.Instrument.ServiceMode);
                // Two weights of half the capacity (220 g).
                Assert.Equal(new[] { 110m, 110m }, activity.Steps.Where(step => step.TestWeight.Gram > 0).Select(step => step.TestWeight.Gram));
                Assert.Equal(0m, program.Instrument.SensitivityError);
            }
        }

        /// <summary>
        /// The WMS service linearity cannot zero the pan the operator left a weight on and waits with its result; a Reset
        /// there takes the adjustment back to its start.
        /// </summary>
        [Fact]
        public async Task WmsLinearityAdjustmentThatCannotZero_ResetGoesBackToTheStart()
        {
            using (var program = WmsProgram())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Calralio.Balance.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity>();
                program.Instrument.LoadGram = 110m;

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == LinearityState.ReadyToFinish);
                activity.Reset();
                await run;

                Assert.Equal(LinearityState.AwaitingStart, activity.State);
            }
        }

        /// <summary>
        /// The JALRATO linearity screen of a WMS module (one built-in weight: external methods only) runs the balance's
        /// adjustment ("XP0605") of the method the balance is set to (block 7: 0, five points), as the operator chose it,
        /// each step once the operator has loaded the next weight.
        /// </summary>
        [Fact]
        public async Task WmsLinearityAdjustmentFromTheJalratoScreen_RunsTheBalancesFivePointMethod()
        {
            using (var program = WmsProgram())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<JALRATO.Adjustment.Linearity.LinearityJalratoAdjustmentActivity>();
                activity.SelectedMethod = LinearityMethod.FivePointExternal;

                var run = activity.StartAsync();
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0605"));
                await program.LoadEachWeight(activity, 55m, LinearityState.PreparingTest, 110m, LinearityState.PreparingAdjustment, 165m, LinearityState.WaitingForWeightDetail,
                    220m, LinearityState.WaitingForWeightRemoval, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(ExecutorResult.MeasureOk, activity.Result);
                // Four weights of a quarter of the capacity, one after the other.
                Assert.Equal(new[] { 55m, 55m, 55m, 55m }, activity.Steps.Where(step => step.TestWeight.Gram > 0).Select(step => step.TestWeight.Gram));
            }
        }

        /// <summary>
        /// A WMS module (220 g) whose linearity specification DSM holds.
        /// </summary>
        private static Program WmsProgram()
        {
            var program = new Program("WMS");
            program.Store.Devices.Single().DeviceConfigurationWeighingData = new DSM.Arm.V1.DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g" };
            program.Store.WeighingConfigurations.Add(new DsmServer.ModelWeighingConfiguration { ModelName = "WMS",
                Configuration = new DSM.Arm.V1.ConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g", Linearity = new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 200m, Tolerance = 0.002m, MaxCap = 220m } } });
            return program;
        }

        /// <summary>
        /// The screen's first method (three points, external) is the module's method 5 with the specification's
        /// capacity; the module asks for its two weights, one after the other, and for taking them off again.
        /// </summary>
        [Fact]
        public async Task PbkLinearityAdjustmentFromTheMenu_RunsTheScreensMethodWithTheOperatorsWeights()
        {
            using (var program = new Program("PBK"))
            {
                Specify(program, "PBK");
                await program.ConnectAsync();
                program.Instrument.Adjusted["XP0207"] = false;
                var activity = await program.StartAsync<PBK.Adjustment.Linearity.LinearityAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0632 5 200"));
                await program.LoadEachWeight(activity, 100m, LinearityState.RunningExternalTestWeight, 200m, LinearityState.PushPan, 100m, LinearityState.PutWeightTwoCorrect, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(LinearityMethod.ThreePointExternal, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(new[] { LinearityState.RunningExternalTestWeight, LinearityState.PushPan, LinearityState.PutWeightTwoCorrect, LinearityState.PulledPanCorrect }, activity.Steps.Select(step => step.State).SkipWhile(state => state != LinearityState.RunningExternalTestWeight).ToArray());
                Assert.Equal(100m, activity.TestWeight.Gram);
                Assert.True(program.Instrument.Adjusted["XP0207"]);
            }
        }

        /// <summary>
        /// The screen's five-point method is the module's method 3: it asks for the operator's four weights one by one
        /// and for taking them off, and the screen shows each step correct, the first one too.
        /// </summary>
        [Fact]
        public async Task PbkFivePointLinearityAdjustmentFromTheMenu_ShowsEachStepCorrect()
        {
            using (var program = new Program("PBK"))
            {
                Specify(program, "PBK");
                await program.ConnectAsync();
                var activity = await program.StartAsync<PBK.Adjustment.Linearity.LinearityAdjustmentActivity>();
                activity.SelectedMethod = LinearityMethod.Nonlinear;

                var run = activity.StartAsync();
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0632 3 200"));
                await program.LoadEachWeight(activity, 50m, LinearityState.PushedPanCorrect, 100m, LinearityState.MeasuredOneCorrect, 150m, LinearityState.PutWeightFourCorrect, 200m, LinearityState.PushPan,
                    150m, LinearityState.PutWeightTwoCorrect, 100m, LinearityState.MeasuredTwoCorrect, 50m, LinearityState.ParkedPanCorrect, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(LinearityState.PulledPanCorrect, activity.Steps.Last().State);
                Assert.Equal(50m, activity.TestWeight.Gram);
            }
        }

        /// <summary>
        /// The operator cancels the adjustment from its screen while the module waits for the first weight; the menu
        /// item chosen again gets its answers and runs to its result, with none of the left adjustment's steps.
        /// </summary>
        [Fact]
        public async Task LinearityAdjustmentCanceledFromItsScreen_TheMenuItemChosenAgainRunsToItsResult()
        {
            using (var program = new Program("PBK"))
            {
                Specify(program, "PBK");
                await program.ConnectAsync();
                var activity = await program.StartAsync<PBK.Adjustment.Linearity.LinearityAdjustmentActivity>();
                var run = activity.StartAsync();
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0632 5 200"));
                activity.Reset();
                await Assert.ThrowsAnyAsync<System.OperationCanceledException>(() => run);

                activity = await program.StartAsync<PBK.Adjustment.Linearity.LinearityAdjustmentActivity>();
                run = activity.StartAsync();
                await Program.Until(() => program.Instrument.ReceivedLines.Count(line => line == "XP0632 5 200") == 2);
                await program.LoadEachWeight(activity, 100m, LinearityState.RunningExternalTestWeight, 200m, LinearityState.PushPan, 100m, LinearityState.PutWeightTwoCorrect, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(ExecutorResult.Passed, activity.Result);
            }
        }

        /// <summary>
        /// The screen's first method (three points, external) is the module's XP0622 method 2; the module asks for its
        /// two weights of half its capacity, one after the other, and for taking them off again.
        /// </summary>
        [Fact]
        public async Task JalratoLinearityAdjustmentFromTheMenu_RunsTheScreensMethodWithTheOperatorsWeights()
        {
            using (var program = new Program("JALRATO"))
            {
                Specify(program, "JALRATO");
                await program.ConnectAsync();
                var activity = await program.StartAsync<JALRATO.Adjustment.Linearity.LinearityJalratoAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0622 2"));
                await program.LoadEachWeight(activity, 110m, LinearityState.PushedPanCorrect, 220m, LinearityState.PushPan, 110m, LinearityState.PutWeightTwoCorrect, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(LinearityMethod.ThreePointExternal, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.Ok, activity.Result);
                Assert.Equal(new[] { LinearityState.PushedPanCorrect, LinearityState.PushPan, LinearityState.PutWeightTwoCorrect, LinearityState.PulledPanCorrect }, activity.Steps.Select(step => step.State).SkipWhile(state => state != LinearityState.PushedPanCorrect).ToArray());
                Assert.Equal(110m, activity.TestWeight.Gram);
                Assert.Contains("external", program.Instrument.AdjustmentHistory.Single());
            }
        }

        /// <summary>
        /// TORDEVIO's adjustment behind the JALRATO screen: the screen's first method (three points, external) is the
        /// module's method 5 with the specification's capacity the screen hands on; the module asks for its two weights.
        /// </summary>
        [Fact]
        public async Task TordevioLinearityAdjustmentFromTheMenu_RunsTheScreensMethodWithTheSpecifiedCapacity()
        {
            using (var program = new Program("TORDEVIO"))
            {
                Specify(program, "TORDEVIO");
                await program.ConnectAsync();
                var activity = await program.StartAsync<JALRATO.Adjustment.Linearity.LinearityJalratoAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0632 5 200"));
                await program.LoadEachWeight(activity, 100m, LinearityState.PushedPanCorrect, 200m, LinearityState.PushPan, 100m, LinearityState.PutWeightTwoCorrect, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(ExecutorResult.SUCCESS, activity.Result);
                Assert.Equal(100m, activity.TestWeight.Gram);
                Assert.True(program.Instrument.Adjusted["XP0207"]);
            }
        }

        [Fact]
        public async Task LinearityAdjustmentTheBalanceReportsAsFailed_EndsFailedWithoutAnException()
        {
            using (var program = new Program("PBK"))
            {
                await program.ConnectAsync();
                var adjustment = program.Device.GetInstance<PbkLinearityAdjustment>();
                // Beyond the capacity of 220 g.
                adjustment.ReferenceWeight = new Weight(500m);
                adjustment.DefinitionUnit = Unit.Gram;

                await adjustment.Execute(LinearityMethod.Nonlinear, CancellationToken.None);

                Assert.Equal(ExecutorResult.Fail, adjustment.ExecutorResult);
            }
        }

        /// <summary>
        /// The module's linearity specification in DSM: its capacity of 200 g.
        /// </summary>
        private static void Specify(Program program, string model)
        {
            program.Store.Devices.Single().DeviceConfigurationWeighingData = new DSM.Arm.V1.DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g" };
            program.Store.WeighingConfigurations.Add(new DsmServer.ModelWeighingConfiguration
            {
                ModelName = model,
                Configuration = new DSM.Arm.V1.ConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g", Linearity = new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 100m, Tolerance = 0.003m, MaxCap = 200m } }
            });
        }
    }

    public class SensitivityAdjustmentTests
    {
        [Fact]
        public async Task ExternalServiceSensitivityAdjustment_InServiceModeWithTheWeightOnThePan_AdjustsTheBalance()
        {
            using (var program = new Program("PBK"))
            {
                await program.ConnectAsync();
                program.Instrument.SensitivityError = 0.001m;
                var adjustment = program.Device.GetInstance<ExternalServiceAdjustment>();
                adjustment.ReferenceWeight = new Weight(100m);
                ((BaseClasses.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityBaseAdjustment)adjustment).DefinitionUnit = Unit.Gram;
                program.Instrument.LoadGram = 100m;

                await adjustment.EnsureModeAsync(CancellationToken.None);
                await adjustment.Execute(CancellationToken.None);

                Assert.Equal(ExecutorResult.Ok, adjustment.Result);
                Assert.Equal(SensitivityAdjustmentState.Executed, adjustment.State);
                Assert.Equal(0m, program.Instrument.SensitivityError);
            }
        }

        [Fact]
        public async Task ExternalServiceSensitivityAdjustment_OutsideServiceMode_ReportsTheBalanceNotCalibratedToSpecification()
        {
            using (var program = new Program("PBK"))
            {
                await program.ConnectAsync();
                var adjustment = program.Device.GetInstance<ExternalServiceAdjustment>();
                adjustment.ReferenceWeight = new Weight(100m);
                ((BaseClasses.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityBaseAdjustment)adjustment).DefinitionUnit = Unit.Gram;
                program.Instrument.LoadGram = 100m;

                await adjustment.Execute(CancellationToken.None);

                Assert.Equal(Calralio.Balance.BaseClasses.Sensitivity.Adjustment.EErrorType.C0NotCalibratedToSpec, adjustment.ErrorType());
                Assert.Equal(ExecutorResult.Error, adjustment.Result);
            }
        }

        [Fact]
        public async Task ExternalUserSensitivityAdjustment_WithTheBalancesAdjustmentWeight_Completes()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                var adjustment = program.Device.GetInstance<IExternalUserSensitivityAdjustment>();
                var weight = await adjustment.GetAdjustmentWeightAsync(CancellationToken.None);
                program.Instrument.LoadGram = weight.Gram;
                program.Instrument.SensitivityError = 0.001m;

                await adjustment.Execute(CancellationToken.None);

                Assert.Equal(100m, weight.Gram);
                Assert.Equal(ExecutorResult.Completed, adjustment.Result);
                Assert.True(program.Instrument.Adjusted["XP0209"]);
            }
        }

        [Fact]
        public async Task ExternalUserSensitivityAdjustment_WithoutTheWeight_IsRefusedByTheBalance()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                var adjustment = program.Device.GetInstance<IExternalUserSensitivityAdjustment>();

                var error = await Assert.ThrowsAsync<CommandFailedException>(() => adjustment.Execute(CancellationToken.None));

                Assert.Equal("Command failed with status I", error.Message);
                Assert.False(program.Instrument.Adjusted["XP0209"]);
            }
        }

        /// <summary>
        /// From the menu with its screen made as the shell makes it: Start with the technician's weight (100.08 g for DSM's
        /// 100 g, and for the module's adjustment weight 100 g) on the pan, the module's command, then Proceed pressed while
        /// enabled, the pan emptied, until it is finished (on CALDANOR first its step control's Continue); Finish records it.
        /// The WMS module takes the load as the reference weight and adds its entry to the history.
        /// </summary>
        [Theory]
        [InlineData("CALDANOR", typeof(CALDANOR.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustmentActivity), new[] { "XP0620 1", "XP0624 100", "XP0624 C" }, null)]
        [InlineData("CALDANOR", typeof(CALDANOR.Adjustment.Sensitivity.ExternalUser.ExternalUserSensitivityAdjustmentActivity), new[] { "C5 1", "C2", "C2 C" }, null)]
        [InlineData("SELDEVEX", typeof(SELDEVEX.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustmentActivity), new[] { "XP0624 100" }, null)]
        [InlineData("SELDEVEX", typeof(SELDEVEX.Adjustment.Sensitivity.ExternalUser.ExternalUserSensitivityAdjustmentActivity), new[] { "C2" }, null)]
        [InlineData("WMS", typeof(JALRATO.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityJalratoAdjustmentActivity), new[] { "XP0601 100" }, "1 external 0.1801")]
        [InlineData("TORDEVIO", typeof(JALRATO.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityJalratoAdjustmentActivity), new[] { "XP0624 100" }, null)]
        public async Task ExternalSensitivityAdjustmentFromTheMenu_StartsOnItsScreenWithTheTechniciansWeightAndIsRecorded(string model, System.Type item, string[] lines, string entry)
        {
            using (var program = StandardAdjustmentTests.Specified(model))
            {
                var records = new Calralio.Tests.Harness.RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                await (Task)typeof(Program).GetMethod(nameof(Program.StartAsync)).MakeGenericMethod(item).Invoke(program, null);
                var activity = (SensitivityAdjustmentActivityBase)program.Executor.CurrentActivity;
                var screen = (Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentActivityViewModelBase)screens[activity];

                program.Instrument.LoadGram = 100.08m;
                await Program.Until(() => screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish && screen.ProceedCommand.CanExecute());
                program.Instrument.LoadGram = 0m;
                await Program.PressUntilTakenAsync(screen.ProceedCommand, () => activity.State == SensitivityAdjustmentState.Finished);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                await Program.Until(() => records.Texts.Any(texts => texts[0] == activity.GetType().FullName));
                await Program.Until(() => program.Instrument.ReceivedLines.Contains(lines.Last()));
                Assert.Equal(lines, program.Instrument.ReceivedLines.Where(lines.Contains));
                Assert.True(entry == null || program.Instrument.AdjustmentHistory.Contains(entry));
                program.Instrument.LoadGram = 100.08m;
                Assert.Equal("S S   100.0000 g", program.Instrument.Answer("S")[0]);
            }
        }

        /// <summary>
        /// A module's internal service sensitivity adjustment from its menu item with its screen made as the shell makes it
        /// (CALDANOR's and TORDEVIO's own, WMF's the balance base's): Start, the module adjusts in service mode with its built-in weight
        /// ("XP0602") and adds its entry to the history, and Finish writes the record; with a load on the pan it fails.
        /// </summary>
        [Theory]
        [InlineData("CALDANOR", 0)]
        [InlineData("WMF", 0)]
        [InlineData("WMF", 50)]
        [InlineData("TORDEVIO", 0)]
        [InlineData("TORDEVIO", 50)]
        public async Task InternalServiceSensitivityAdjustmentFromTheMenu_AdjustsWithTheBuiltInWeightAndRecordsIt(string model, int load)
        {
            using (var program = StandardAdjustmentTests.Specified(model))
            {
                var records = new Calralio.Tests.Harness.RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                program.Instrument.LoadGram = load;
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivity>();
                var screen = (Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivityViewModel)screens[activity];

                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish);
                screen.ProceedCommand.Execute();

                Assert.Equal(load == 0 ? ExecutorResult.Passed : ExecutorResult.Failed, activity.Result);
                Assert.Contains("XP0602", program.Instrument.ReceivedLines);
                Assert.Equal(load == 0 ? new[] { "1 internal 0.2000" } : new string[0], program.Instrument.AdjustmentHistory);
                await Program.Until(() => records.Texts.Any(texts => texts[0] == activity.GetType().FullName));
            }
        }
    }

    public class StepControlAdjustmentTests
    {
        /// <summary>
        /// The module adjusts with the reference weight on the pan and waits for the operator ("C") until the weight is
        /// off the pan; each Continue sends "XP0623 C".
        /// </summary>
        [Fact]
        public async Task CaldanorStandardAdjustmentFromTheMenu_WaitsForTheOperatorToRemoveTheWeight()
        {
            using (var program = new Program("CALDANOR"))
            {
                program.Store.Devices.Single().DeviceConfigurationWeighingData = new DSM.Arm.V1.DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g" };
                await program.ConnectAsync();
                program.Instrument.LoadGram = 100m;
                program.Instrument.SensitivityError = 0.001m;
                var activity = await program.StartAsync<CALDANOR.Adjustment.Standard.StandardAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish && activity.IsWaitingToContinue);
                activity.Continue();
                await Program.Until(() => activity.IsWaitingToContinue);
                program.Instrument.LoadGram = 0m;
                activity.Continue();
                activity.Finish();
                await run;

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains("XP0620 1", program.Instrument.ReceivedLines);
                Assert.Equal(2, program.Instrument.ReceivedLines.Count(line => line == "XP0623 C"));
                Assert.Equal(0m, program.Instrument.SensitivityError);
            }
        }

        /// <summary>
        /// The screen's first method (three points, external) is the module's linearity method 6; the module asks
        /// for the operator's two weights and for taking them off, and waits for the operator ("C") before it ends.
        /// </summary>
        [Fact]
        public async Task CaldanorLinearityAdjustmentFromTheMenu_RunsTheScreensMethodAndWaitsForTheOperator()
        {
            using (var program = new Program("CALDANOR"))
            {
                program.Store.Devices.Single().DeviceConfigurationWeighingData = new DSM.Arm.V1.DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g" };
                await program.ConnectAsync();
                program.Instrument.Adjusted["XP0207"] = false;
                var activity = await program.StartAsync<CALDANOR.Adjustment.Linearity.LinearityAdjustmentActivity>();

                var run = activity.StartAsync();
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0632 6 100.0000"));
                await program.LoadEachWeight(activity, 50m, LinearityState.RunningExternalTestWeight, 100m, LinearityState.PushPan, 50m, LinearityState.PutWeightTwoCorrect, 0m, LinearityState.ReadyToFinish);
                await Program.Until(() => activity.IsWaitingToContinue);
                activity.Continue();
                activity.Finish();
                await run;

                Assert.Equal(LinearityMethod.ThreePointExternal, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(new[] { "XP0620 1", "XP0632 6 100.0000", "XP0632 C" }, program.Instrument.ReceivedLines.Where(line => line.StartsWith("XP06", System.StringComparison.Ordinal) && !line.StartsWith("XP0600", System.StringComparison.Ordinal)));
                Assert.True(program.Instrument.Adjusted["XP0207"]);
            }
        }
    }

    public class StandardAdjustmentTests
    {
        /// <summary>
        /// From the menu with its screen made as the shell makes it: Start with DSM's reference weight on the pan, the
        /// module adjusts with it ("XP0603", in its definition unit), and Finish writes the record.
        /// </summary>
        [Fact]
        public async Task SeldevexStandardAdjustmentFromTheMenu_AdjustsWithTheReferenceWeightOnThePanAndRecordsIt()
        {
            using (var program = Specified("SELDEVEX"))
            {
                var records = new Calralio.Tests.Harness.RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<SELDEVEX.Adjustment.Standard.StandardAdjustmentActivity>();
                var screen = (SELDEVEX.Adjustment.Standard.StandardAdjustmentActivityViewModel)screens[activity];

                program.Instrument.LoadGram = 100m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);
                screen.ProceedCommand.Execute();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains("XP0603 100", program.Instrument.ReceivedLines);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                await Program.Until(() => records.Texts.Any(texts => texts[0] == activity.GetType().FullName));
            }
        }

        /// <summary>
        /// With the pan empty the module refuses the adjustment ("XP0603 E 0"): the screen shows the refusal as the run's
        /// result, and Finish records it.
        /// </summary>
        [Fact]
        public async Task SeldevexStandardAdjustmentFromTheMenu_EmptyPan_ShowsTheModulesRefusalAndRecordsItOnFinish()
        {
            using (var program = Specified("SELDEVEX"))
            {
                var records = new Calralio.Tests.Harness.RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<SELDEVEX.Adjustment.Standard.StandardAdjustmentActivity>();
                var screen = (SELDEVEX.Adjustment.Standard.StandardAdjustmentActivityViewModel)screens[activity];

                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);

                Assert.Equal(ExecutorResult.Failed, screen.Result);
                Assert.Equal(Calralio.Balance.Properties.Text.AdjustmentResultFailed, screen.Instruction.Text);
                screen.ProceedCommand.Execute();
                await Program.Until(() => records.Texts.Any(texts => texts[0] == activity.GetType().FullName));
                Assert.Equal(Localization.EnumToTranslatableKey.GetKey(ExecutorResult.Failed), records.Texts.Single(texts => texts[0] == activity.GetType().FullName).Last());
            }
        }

        /// <summary>
        /// The PBK menu (as WMS's and WMF's) lists the balance base's screen, whose OEM adjustment sends the weight in the
        /// module's definition unit: the adjustment reads that unit from the module.
        /// </summary>
        [Fact]
        public async Task PbkStandardAdjustmentFromTheMenu_AdjustsWithTheReferenceWeightOnThePanAndRecordsIt()
        {
            using (var program = Specified("PBK"))
            {
                var records = new Calralio.Tests.Harness.RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivity>();
                var screen = (Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivityViewModel)screens[activity];

                program.Instrument.LoadGram = 100m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);
                screen.ProceedCommand.Execute();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains("XP0603 100", program.Instrument.ReceivedLines);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                await Program.Until(() => records.Texts.Any(texts => texts[0] == activity.GetType().FullName));
            }
        }

        /// <summary>
        /// From the menu with its screen made as the shell makes it: CALDANOR's standard adjustment ("XP0623 2" with step
        /// control) adjusts with a 98 g weight taken for the 100 g reference weight and, as the other balances' adjustments,
        /// adds its entry with the deviation found to the module's adjustment history; Continue with the pan empty ends it,
        /// and the module then reads that weight as the reference weight.
        /// </summary>
        [Fact]
        public async Task CaldanorStandardAdjustmentFromTheMenu_AddsItToTheHistoryAndLeavesTheModuleReadingTheWeightAsTheReferenceWeight()
        {
            using (var program = Specified("CALDANOR"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<CALDANOR.Adjustment.Standard.StandardAdjustmentActivity>();
                var screen = (CALDANOR.Adjustment.Standard.StandardAdjustmentActivityViewModel)screens[activity];

                program.Instrument.LoadGram = 98m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish && activity.IsWaitingToContinue);
                program.Instrument.LoadGram = 0m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0623 C"));
                screen.ProceedCommand.Execute();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(new[] { "1 external -1.9020" }, program.Instrument.AdjustmentHistory);
                program.Instrument.LoadGram = 98m;
                Assert.Equal("S S   100.0000 g", program.Instrument.Answer("S")[0]);
            }
        }

        /// <summary>
        /// A module whose sensitivity specification DSM holds (100 g, F1), its reading 0.1 % off.
        /// </summary>
        internal static Program Specified(string model)
        {
            var program = new Program(model);
            program.Store.Devices.Single().DeviceConfigurationWeighingData = new DSM.Arm.V1.DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g" };
            program.Store.WeighingConfigurations.Add(new DsmServer.ModelWeighingConfiguration { ModelName = model,
                Configuration = new DSM.Arm.V1.ConfigurationWeighing { Capacity1 = 220m, D1 = 0.001m, UnitOfMeasure = "g", Sensitivity = new DSM.Arm.V1.ConfigurationSensitivity { ReferenceWeight = 100m, Tolerance = 0.003m, WeightClass = "F1" } } });
            program.Instrument.SensitivityError = 0.001m;
            return program;
        }
    }

    public class FactoryZeroAdjustmentTests
    {
        [Fact]
        public async Task FactoryZeroAdjustment_UnlocksTheServiceCommandsAndSetsTheZero()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                program.Instrument.LoadGram = 0.5m;
                var adjustment = program.Device.GetInstance<IFactoryZeroAdjustment>();

                await adjustment.EnsureModeAsync(CancellationToken.None);
                await adjustment.Execute(CancellationToken.None);

                Assert.Equal(ExecutorResult.Finished, adjustment.Result);
                Assert.Equal(FactoryZeroAdjustmentState.Done, adjustment.State);
                Assert.Contains("XP0000 4714", program.Instrument.ReceivedLines);
                Assert.Equal("S S     0.0000 g", program.Instrument.Answer("S")[0]);
            }
        }

        [Fact]
        public async Task FactoryZeroAdjustmentFromTheMenu_ZeroesTheLoadedModuleAndRecordsTheAdjustmentOnFinish()
        {
            using (var program = new Program("JALRATO"))
            {
                var records = new Calralio.Tests.Harness.RecordTexts();
                program.RecordService.AddProcessor(records);
                await program.ConnectAsync();
                program.Instrument.LoadGram = 0.5m;
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(FactoryZeroAdjustmentActivity).FullName);
                var activity = (FactoryZeroAdjustmentActivity)await program.Executor.ActivateActivityAsync(item, Core.ActivationFlags.IsUserActivity);

                var run = activity.StartAsync();
                await Program.Until(() => activity.State == FactoryZeroAdjustmentState.ReadyToFinish);
                activity.Finish();
                await run;

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal("S S     0.0000 g", program.Instrument.Answer("S")[0]);
                Assert.Contains(records.Texts, texts => texts[0] == typeof(FactoryZeroAdjustmentActivity).FullName);
            }
        }

        [Fact]
        public async Task FactoryZeroAdjustment_WithTheServiceCommandsLocked_AsksTheUserToUnlock()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                var adjustment = program.Device.GetInstance<IFactoryZeroAdjustment>();

                await adjustment.Execute(CancellationToken.None);

                Assert.Equal(ExecutorResult.NeedsUserAction, adjustment.Result);
                Assert.Equal(FactoryZeroError.UnlockService, adjustment.ErrorType());
            }
        }
    }
}
