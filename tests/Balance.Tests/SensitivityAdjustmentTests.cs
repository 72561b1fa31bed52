/*
 * Runs sensitivity adjustments through a SicsProcessor connected over a pseudo-terminal to a
 * SicsBalance.Balance. Each test checks the adjustment's result and the balance object's
 * SensitivityError and AdjustmentHistory. The constructor opens the PtyBalance around the balance
 * and connects the processor to its slave name before any test code runs. Dispose closes the
 * processor before the port. Tests set LoadGram or Tigris on the balance to change how it answers,
 * and each test instance gets its own balance, port and processor.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using SicsBalance;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// The user sensitivity adjustment with the built-in weight: the C3 command through the SICS
    /// processor to the balance stand-in on a pseudo-terminal.
    /// </summary>
    public sealed class SensitivityAdjustmentTests : IDisposable
    {
        /// <summary>
        /// The balance starts with a SensitivityError of 0.00005, which an accepted adjustment
        /// brings to 0.
        /// </summary>
        private readonly SicsBalance.Balance _balance = new SicsBalance.Balance { SensitivityError = 0.00005m };
        private readonly PtyBalance _port;
        private readonly SicsProcessor _processor;

        public SensitivityAdjustmentTests()
        {
            _port = new PtyBalance(_balance);
            // The link uses an XOnXOff handshake and a 3000 ms connect timeout. Wait blocks the
            // constructor, so a test starts only after Connect has completed.
            _processor = new SicsProcessor(new ComPortInterface(_port.SlaveName, Handshake.XOnXOff), SicsProcessor.Mode.Normal) { ConnectTimeoutMs = 3000 };
            _processor.Connect(CancellationToken.None).Wait();
        }

        public void Dispose()
        {
            _processor.Dispose();
            _port.Dispose();
        }

        private InternalUserSensitivityAdjustment CreateAdjustment() =>
            new InternalUserSensitivityAdjustment(_processor, Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>>()),
                Fake<IBalanceModeManager>.Create(new Dictionary<string, Func<object[], object>>()));

        [Fact]
        public async Task AdjustmentWithTheBuiltInWeightRemovesTheSensitivityError()
        {
            // The pan is empty here, so the balance accepts the adjustment.
            var adjustment = CreateAdjustment();

            await adjustment.Execute(CancellationToken.None);

            // The accepted adjustment clears the error and logs exactly one internal entry.
            Assert.Equal(ExecutorResult.Passed, adjustment.Result);
            Assert.Equal(0m, _balance.SensitivityError);
            Assert.Equal(new[] { "1 internal 0.0100" }, _balance.AdjustmentHistory);
        }

        [Fact]
        public async Task BalanceRefusingTheAdjustmentWithALoadOnThePanFailsIt()
        {
            // With 50 g on the pan the balance refuses. The adjustment ends Failed with error type
            // Failed, and nothing is logged.
            _balance.LoadGram = 50m;
            var adjustment = CreateAdjustment();

            await adjustment.Execute(CancellationToken.None);

            Assert.Equal(ExecutorResult.Failed, adjustment.Result);
            Assert.Equal(EErrorType.Failed, adjustment.ErrorType());
            Assert.Empty(_balance.AdjustmentHistory);
        }

        [Fact]
        public async Task BalanceRefusingTheExternalServiceAdjustmentWithoutTheWeightOnThePanEndsItInError()
        {
            _balance.Tigris = true;
            // With Tigris set and the 100 g reference weight absent from the pan, the refusal ends
            // the external adjustment with the result Error rather than Failed, although ErrorType
            // is still Failed.
            var adjustment = new ExternalServiceSensitivityBaseAdjustment(_processor, Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>>()),
                Fake<IBalanceModeManager>.Create(new Dictionary<string, Func<object[], object>>())) { ReferenceWeight = new Weight(100m) };

            await adjustment.Execute(CancellationToken.None);

            Assert.Equal(EErrorType.Failed, adjustment.ErrorType());
            Assert.Equal(ExecutorResult.Error, adjustment.Result);
            Assert.Empty(_balance.AdjustmentHistory);
        }

        [Fact]
        public async Task RepeatAfterTheExternalServiceAdjustmentReturnsToItsSettingsConfirmation()
        {
            _balance.Tigris = true;
            // The load equals the 100 g reference weight given by the specification below, and
            // with it the run reaches ReadyToFinish with the result Ok.
            _balance.LoadGram = 100m;
            var none = new Dictionary<string, Func<object[], object>>();
            var specification = Fake<ISensitivitySpecification>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_Unit"] = a => Unit.Gram, ["get_Capacity1"] = a => new Weight(200m), ["get_ReferenceWeight"] = a => new Weight(100m), ["get_Tolerance"] = a => new Weight(0.1m), ["get_WeightClassString"] = a => "E2",
            });
            // The same balance object serves both the activity and its adjustment, so
            // GetDefinitionUnitAsync answers g to both.
            var balance = Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>> { ["GetDefinitionUnitAsync"] = a => Task.FromResult(Unit.Gram) });
            var activity = new ExternalServiceSensitivityAdjustmentActivity(balance, new ExternalServiceSensitivityBaseAdjustment(_processor, balance, Fake<IBalanceModeManager>.Create(none)),
                Fake<IBalanceModeManager>.Create(none),
                Fake<ITestSpecificationProvider>.Create(new Dictionary<string, Func<object[], object>> { ["GetSensitivitySpecification"] = a => Task.FromResult(specification) }),
                new RecordSpy(), Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_CoreState"] = a => CoreState.Connected }));
            await activity.InitializeAsync();
            var ready = new TaskCompletionSource<bool>();
            // TrySetResult is used because more property changes can follow once ReadyToFinish is
            // reached, and a second SetResult would throw.
            activity.PropertyChanged += (s, e) => { if (activity.State == SensitivityAdjustmentState.ReadyToFinish) ready.TrySetResult(true); };

            // The run is held as a task and awaited only after Repeat. WhenAny returns the delay
            // task if ReadyToFinish is not reached within 10 s, and Assert.Same then fails.
            var run = activity.StartAsync();
            Assert.Same(ready.Task, await Task.WhenAny(ready.Task, Task.Delay(10000)));
            Assert.Equal(ExecutorResult.Ok, activity.Result);
            activity.Repeat();
            await run;

            // Repeat sends the activity back to settings confirmation, not to its start.
            Assert.Equal(SensitivityAdjustmentState.AwaitingSettingsConfirmation, activity.State);
        }
    }
}
