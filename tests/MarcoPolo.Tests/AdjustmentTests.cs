using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class ExternalUserSensitivityAdjustmentTests
    {
        /// <summary>
        /// Runs the family's external user adjustment up to its end with the weight the test places on the pan.
        /// </summary>
        private static async Task<ExternalUserSensitivityAdjustmentActivity> AdjustAsync(Program program, decimal placedGram)
        {
            // The 200 g adjustment weight and the nonzero error are set before connecting. A real
            // adjustment brings the error from 0.0001 to 0, while a refused one leaves it at
            // 0.0001, which is how the tests below tell the two apart.
            program.Instrument.AdjustmentWeightGram = 200m;
            program.Instrument.SensitivityError = 0.0001m;
            await program.ConnectAsync();
            var activity = await program.StartActivityAsync<ExternalUserSensitivityAdjustmentActivity>();
            // The load is set after the activity is started but before it runs. With placedGram
            // equal to the 200 g adjustment weight the run passes, and with 150 g the balance
            // refuses and the run fails.
            program.Instrument.LoadGram = placedGram;
            await RunToEndAsync(activity);
            return activity;
        }

        /// <summary>
        /// Starts the adjustment and finishes it once it has ended, as the technician does.
        /// </summary>
        internal static async Task RunToEndAsync(SensitivityAdjustmentActivityBase activity)
        {
            // StartAsync's task is held, not awaited, so Until can poll the state while the run
            // goes on. Finish is called once ReadyToFinish is reached, and only then is the run
            // awaited.
            var run = activity.StartAsync();
            await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish);
            activity.Finish();
            await run;
        }

        [Fact]
        public async Task ExternalUserAdjustment_TakesTheBalancesAdjustmentWeightAndAdjustsWithIt()
        {
            using (var program = new Program())
            {
                var activity = await AdjustAsync(program, 200m);

                // The reference weight is the balance's 200 g adjustment weight set in
                // AdjustAsync. The test never enters it itself.
                Assert.Equal(200m, activity.Settings.ReferenceWeight.Gram);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // Three asserts together show that the balance really adjusted: the error falls
                // from 0.0001 to 0, one history entry appears, and the instrument received the
                // line "C2".
                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Single(program.Instrument.AdjustmentHistory);
                Assert.Contains("C2", program.Instrument.ReceivedLines);
                // The record is not asserted at once but polled for. Its first text must be the
                // activity's full type name.
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == typeof(ExternalUserSensitivityAdjustmentActivity).FullName));
            }
        }

        [Fact]
        public async Task ExternalUserAdjustment_WrongWeightOnThePan_BalanceRefusesAndTheAdjustmentFails()
        {
            using (var program = new Program())
            {
                // 150 g does not match the 200 g adjustment weight. The failed run leaves the
                // error at 0.0001 and adds no history entry.
                var activity = await AdjustAsync(program, 150m);

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Equal(0.0001m, program.Instrument.SensitivityError);
                Assert.Empty(program.Instrument.AdjustmentHistory);
            }
        }

        [Fact]
        public async Task ApprovedModelWithoutSelectableConfiguration_WarnsOfTheCountrysSpecification()
        {
            using (var program = new Program(approved: true))
            {
                // AdjustmentConfiguration is 0 on an approved balance. The state is checked right
                // after StartActivityAsync, without StartAsync, so the warning is reached on
                // activation alone.
                program.Instrument.AdjustmentConfiguration = 0;
                program.Instrument.AdjustmentWeightGram = 200m;
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<ExternalUserSensitivityAdjustmentActivity>();

                Assert.Equal(SensitivityAdjustmentState.CountrySpecificationWarn, activity.State);
            }
        }

        [Fact]
        public async Task LaBalance_ApprovedInItsProtectedModeWithoutSelectableConfiguration_HasNoMatchingExternalConfiguration()
        {
            // This is the test above repeated for model "LA204" in service mode, starting the LA
            // family's own activity type. It ends in NoMatchingExtConfiguration instead of the
            // warning, yet still takes 200 g as its reference weight.
            using (var program = new Program("LA204", approved: true))
            {
                program.Instrument.AdjustmentConfiguration = 0;
                program.Instrument.AdjustmentWeightGram = 200m;
                program.Instrument.ServiceMode = true;
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<LA.Adjustment.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity>();

                Assert.Equal(SensitivityAdjustmentState.NoMatchingExtConfiguration, activity.State);
                Assert.Equal(200m, activity.Settings.ReferenceWeight.Gram);
            }
        }
    }

    public class EccentricityAdjustmentTests
    {
        [Fact]
        public async Task EccentricityAdjustment_StartsInTheDisplayUnitTheBalanceReportsInItsUnitList()
        {
            using (var program = new Program())
            {
                // "M21": host unit gram, display unit milligram.
                program.Instrument.Units[1] = 0;
                // The unit list is changed before connecting, so the activity's starting unit
                // reflects what the balance reports. Settings must show milligram, not the host
                // unit gram.
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<Adjustment.Eccentricity.EccentricityAdjustmentActivity>();

                Assert.Equal(BaseClasses.Eccentricity.EccentricityState.AwaitingSettingsConfirmation, activity.State);
                Assert.Equal(Weighing.Unit.Milligram, activity.Settings.MeasurementUnit);
            }
        }

        [Fact]
        public async Task EccentricityAdjustment_ModelWithoutEccentricitySpecificationInDsm_ForcesTheAdjustmentAndOffersOnlyToClose()
        {
            using (var program = new Program())
            {
                // The eccentricity specification is removed from the stored weighing configuration
                // before connecting. The activity must then start in ForceAdjustmentRequired with
                // ErrorState.Error.
                program.Store.WeighingConfigurations.Single().Configuration.Eccentricity = null;
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<Adjustment.Eccentricity.EccentricityAdjustmentActivity>();

                Assert.Equal(BaseClasses.Eccentricity.EccentricityState.ForceAdjustmentRequired, activity.State);
                Assert.Equal(BaseClasses.Eccentricity.ErrorState.Error, activity.ErrorState);
                // The view model is built from the container's notifier and media manager to check
                // what the screen offers in this state. Its proceed button reads Close, and reset
                // is not available.
                var viewModel = new Adjustment.Eccentricity.EccentricityAdjustmentActivityViewModel(activity, program.Container.GetInstance<IEventNotifier>(), program.Container.GetInstance<IMediaManager>());
                Assert.Equal(Calralio.Properties.Text.Close, viewModel.ProceedLabel);
                Assert.False(viewModel.CanReset());
            }
        }
    }

    public class ServiceSensitivityAdjustmentTests
    {
        /// <summary>
        /// Sets service mode and a 0.0001 error, then connects and runs the internal service
        /// adjustment to its end through RunToEndAsync. No load is set here, so the pan holds
        /// whatever the calling test placed on it.
        /// </summary>
        private static async Task<Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivity> AdjustAsync(Program program)
        {
            program.Instrument.ServiceMode = true;
            program.Instrument.SensitivityError = 0.0001m;
            await program.ConnectAsync();
            var activity = await program.StartActivityAsync<Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivity>();
            await ExternalUserSensitivityAdjustmentTests.RunToEndAsync(activity);
            return activity;
        }

        [Fact]
        public async Task InternalServiceAdjustment_AdjustsWithTheBuiltInWeightThroughTheFamilysCommand()
        {
            using (var program = new Program())
            {
                var activity = await AdjustAsync(program);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                // Besides the error returning to 0, the instrument must have received the line
                // "XP0602".
                Assert.Contains("XP0602", program.Instrument.ReceivedLines);
            }
        }

        [Fact]
        public async Task InternalServiceAdjustment_FromWeighingMode_RestartsTheBalanceInServiceModeAndAdjusts()
        {
            using (var program = new Program())
            {
                // Unlike AdjustAsync, ServiceMode stays false before connecting. The run must
                // still pass and leave the instrument in service mode.
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivity>();
                await ExternalUserSensitivityAdjustmentTests.RunToEndAsync(activity);

                Assert.True(program.Instrument.ServiceMode);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
            }
        }

        [Fact]
        public async Task InternalServiceAdjustment_LoadOnThePan_BalanceRefusesAndTheAdjustmentFails()
        {
            using (var program = new Program())
            {
                // 50 g is placed on the pan before the run. The balance refuses the adjustment, so
                // the error stays 0.0001 and no history entry is added.
                program.Instrument.LoadGram = 50m;

                var activity = await AdjustAsync(program);

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Equal(0.0001m, program.Instrument.SensitivityError);
                Assert.Empty(program.Instrument.AdjustmentHistory);
            }
        }
    }

    public class StandardAdjustmentTests
    {
        /// <summary>
        /// The standard adjustment from its menu item, its screen made as the shell makes it: Start with DSM's reference
        /// weight on the pan, the balance adjusts with it ("XP0603"), and Finish writes the record.
        /// </summary>
        [Fact]
        public async Task StandardAdjustment_AdjustsWithTheReferenceWeightOnThePanAndRecordsIt()
        {
            using (var program = new Program())
            {
                program.Instrument.SensitivityError = 0.0001m;
                await program.ConnectAsync();
                // Screens are made before the activity starts. The activity's own screen is then
                // looked up in the returned collection using the activity as the key.
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivity>();
                var screen = (Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivityViewModel)screens[activity];

                // The 200 g is placed before the first Proceed, which starts the adjustment. The
                // second Proceed, once ReadyToFinish is reached, finishes it and leads to the
                // record.
                program.Instrument.LoadGram = 200m;
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == Calralio.Balance.Adjustment.Standard.StandardAdjustmentState.ReadyToFinish);
                screen.ProceedCommand.Execute();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // The line sent to the instrument must carry the 200 g value, and the error must
                // fall from 0.0001 to 0.
                Assert.Contains("XP0603 200", program.Instrument.ReceivedLines);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == activity.GetType().FullName));
            }
        }
    }

    public class LinearityAdjustmentTests
    {
        /// <summary>
        /// The three-point external service item takes the method from the balance's setting block 7 (1: three points,
        /// external); the balance's adjustment ("XP0605") takes each weight the operator loads and ends once the pan is
        /// empty again, its steps all read as loads.
        /// </summary>
        [Fact]
        public async Task ServiceLinearityAdjustment_RunsTheBalancesThreePointMethodWithTheOperatorsWeights()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // Block 7 is changed after ConnectAsync but before StartActivityAsync. The
                // activity therefore still sees the value 1 when it is activated.
                program.Instrument.SettingBlocks[7] = 1;
                program.Instrument.SensitivityError = 0.001m;
                var activity = await program.StartActivityAsync<Calralio.Balance.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity>();

                var run = activity.StartAsync();
                // Weights are loaded only once the instrument has received "XP0605", so the first
                // load falls inside the balance's adjustment.
                await Program.Until(() => program.Instrument.ReceivedLines.Contains("XP0605"));
                // Weights and states alternate: 110 g with the first load state, 220 g with the
                // second, and 0 g, the emptied pan, with ReadyToFinish.
                await program.LoadEachWeight(activity, 110m, LinearityState.GLPAdjustmentRequiredToLoad_1, 220m,
                    LinearityState.TwoPointAdjustment_OneTestWeight_Or_GLP_AdjustmentRequiredToLoad_1, 0m, LinearityState.ReadyToFinish);
                activity.Finish();
                await run;

                // This activity reports Success, not Passed. Four steps are kept: ReadyToStart,
                // Adjusting and the two load states, with none for the emptied pan.
                Assert.Equal(ExecutorResult.Success, activity.Result);
                Assert.Equal(new[] { LinearityState.ReadyToStart, LinearityState.Adjusting, LinearityState.GLPAdjustmentRequiredToLoad_1,
                    LinearityState.TwoPointAdjustment_OneTestWeight_Or_GLP_AdjustmentRequiredToLoad_1 }, activity.Steps.Select(step => step.State).ToArray());
                Assert.Equal(0m, program.Instrument.SensitivityError);
            }
        }
    }
}
