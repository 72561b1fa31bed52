/*
 * Drives the linearity absolute test activity through its view model and checks the result the
 * activity holds after it is cancelled. CreateActivity builds the activity from a device
 * configuration, a specification and collaborators made with Fake<T>.Create, where each dictionary
 * entry keyed by a member name supplies that member's answer. StartScreenAsync initializes the
 * activity before wrapping it in the screen. Until polls the activity state, so a test can wait
 * for a state that is reached after a command has run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Test.Linearity.Absolute;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// The linearity absolute test on its screen, on a balance of 200 g whose pan stays empty; DSM
    /// specifies 50 g test weight and 0.0002 g tolerance.
    /// </summary>
    public class LinearityTestTests
    {
        /// <summary>
        /// Initialization is awaited before the view model is built, so the screen always wraps an
        /// activity whose InitializeAsync has completed.
        /// </summary>
        private static async Task<LinearityAbsoluteTestActivityViewModel> StartScreenAsync(LinearityAbsoluteTestActivity activity)
        {
            await activity.InitializeAsync();
            var screen = new LinearityAbsoluteTestActivityViewModel(activity, Fake<IEventNotifier>.Create(new Dictionary<string, Func<object[], object>>()),
                Fake<IMediaManager>.Create(new Dictionary<string, Func<object[], object>>()));
            return screen;
        }

        private static LinearityAbsoluteTestActivity CreateActivity()
        {
            // Capacity1 is 200 and D1 is 0.0001, both in unit g; the specification below uses the
            // same 200 g as its third weight.
            var device = new Device { DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 200m, D1 = 0.0001m, UnitOfMeasure = "g" } };
            ILinearitySpecification specification = new LinearitySpecification(device, new Weight(50m, Unit.Gram), new Weight(0.0002m, Unit.Gram), new Weight(200m, Unit.Gram), true);
            // GetCurrentWeight below returns this same sample on every call: a Weight(0m, 4)
            // flagged InRange.
            IWeightSample empty = new WeightSample(new Weight(0m, 4), LoadRange.InRange, true, Unit.Gram);
            // CoreState always answers Connected, and GetLinearitySpecification hands back the
            // specification above. A new RecordSpy per activity keeps the records of the two tests
            // apart.
            return new LinearityAbsoluteTestActivity(new RecordSpy(), Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>>()),
                Fake<IBalanceModeManager>.Create(new Dictionary<string, Func<object[], object>>()),
                Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_CoreState"] = a => CoreState.Connected }),
                Fake<IWeightProvider>.Create(new Dictionary<string, Func<object[], object>> { ["GetCurrentWeight"] = a => Task.FromResult(empty) }),
                Fake<ITestSpecificationProvider>.Create(new Dictionary<string, Func<object[], object>> { ["GetLinearitySpecification"] = a => Task.FromResult(specification) }));
        }

        private static async Task Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked before each wait, so a condition that is already true
            // returns at once. Otherwise it is rechecked every 50 ms, and TimeoutException is
            // thrown once more than 10 s have passed; a state that is never reached fails the test
            // after about 200 polls.
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 10000)
                {
                    throw new TimeoutException();
                }

                await Task.Delay(50);
            }
        }

        [Fact]
        public async Task TestLeftDuringItsRunIsAborted()
        {
            var activity = CreateActivity();
            var screen = await StartScreenAsync(activity);

            // This starts the run from the screen. The test then waits for the empty-pan
            // confirmation before it cancels, so the cancel arrives while the run is in progress.
            screen.ProceedCommand.Execute();
            await Until(() => activity.State == LinearityTestState.AwaitingPanEmptyConfirmation);
            await activity.CancelAsync();

            // Cancelling in the middle of a run gives Aborted, unlike the NotAvailable that the
            // reset test below expects.
            Assert.Equal(ExecutorResult.Aborted, activity.Result);
        }

        [Fact]
        public async Task TestResetOnItsSettingsPageAndLeftIsNotPassed()
        {
            var activity = CreateActivity();
            var screen = await StartScreenAsync(activity);

            // Reset is issued before any proceed, so cancelling here leaves the activity with
            // NotAvailable rather than Aborted.
            screen.ResetCommand.Execute();
            await activity.CancelAsync();

            Assert.Equal(ExecutorResult.NotAvailable, activity.Result);
        }
    }
}
