/*
 * Tigris-specific balance driver on top of ModularBalance. It reads and switches the balance mode
 * with "XP0600" SICS commands sent through the inherited SicsClient, and it decides whether
 * service mode must be entered by hand. Every mode read or switch publishes a
 * DeviceStateInfoEvent: the translated mode name on success, or a null DeviceState before the
 * exception is rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class Balance : ModularBalance
    {
        private readonly IEventNotifier _eventNotifier;

        public Balance(
            Sics.ISicsClient sicsClient,
            IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
            _eventNotifier = eventNotifier;
        }

        public override async Task<Tuple<string, string>[]> GetSoftwareVersionListAsync(CancellationToken cancellationToken)
        {
            // Completes with a null array, so callers get no version pairs from this driver.
            return await Task.FromResult(default(Tuple<string, string>[]));
        }

        public override async Task<bool> IsManualSwitchingToServiceModeRequired(CancellationToken cancellationToken)
        {
            try
            {
                // Any failure here or while unlocking the Xp command set, cancellation included,
                // is caught below and means manual switching is required.
                await GetSerialNumberAsync(cancellationToken);
                await SicsClient.UnlockCommandSet(cancellationToken, Sics.CommandSet.Xp);
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }

        public override async Task SetBalanceModeAsync(
            BalanceMode mode,
            CancellationToken cancellationToken,
            bool waitForDeviceReady)
        {
            try
            {
                var modeCommand = new Sics.StatusCommand(SicsClient, "XP0600", "I4");
                // Physical is sent as 1 and every other mode as 0, which is how
                // GetBalanceModeAsync reads the value back.
                modeCommand.AddArgument(mode == BalanceMode.Physical ? 1 : 0);
                modeCommand.TimeoutMs = 30000;
                await modeCommand.ExecuteAsync(cancellationToken);

                if (waitForDeviceReady)
                {
                    Weighing.IWeightSample sample;
                    // Reads the weight every 200 ms until a sample is stable and outside Range3.
                    // There is no upper bound, so only cancellation or a failing read ends the
                    // wait on a balance that never settles.
                    do
                    {
                        await Task.Delay(200, cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                        sample =
                            await new Sics.Balance.WeightCommand(SicsClient)
                                .ReadWeight(cancellationToken);
                    }
                    while (sample.LoadRange == Weighing.LoadRange.Range3 || !sample.IsStable);
                }

                // A fixed 3 s pause follows the switch, whether or not readiness was awaited,
                // before the new state is announced.
                await Task.Delay(3000, cancellationToken);

                _eventNotifier.Publish(new DeviceStateInfoEvent
                {
                    DeviceState = Localization.LocalizationManager.Translate(
                        Localization.EnumToTranslatableKey.GetKey(mode))
                });
            }
            catch (Exception)
            {
                // Failures, cancellation included, clear the displayed device state before
                // rethrowing.
                _eventNotifier.Publish(new DeviceStateInfoEvent
                {
                    DeviceState = null
                });

                throw;
            }
        }

        public override async Task<BalanceMode> GetBalanceModeAsync(CancellationToken cancellationToken)
        {
            // This runs outside the try, so a failure here propagates without publishing a null
            // state.
            await GetSerialNumberAsync(cancellationToken);
            BalanceMode mode;
            try
            {
                var n = await new Sics.SingleIntReadCommand(SicsClient, "XP0600", null).ExecuteAsync(cancellationToken);
                // A read of 0 maps to Measuring; any other value, e.g. 1, maps to Physical.
                mode = n == 0 ? BalanceMode.Measuring : BalanceMode.Physical;
            }
            catch (Sics.SyntaxErrorException)
            {
                // A balance that rejects the command with a syntax error is treated as being in
                // Measuring mode.
                mode = BalanceMode.Measuring;
            }
            catch (Exception)
            {
                _eventNotifier.Publish(new DeviceStateInfoEvent
                {
                    DeviceState = null
                });
                throw;
            }

            _eventNotifier.Publish(new DeviceStateInfoEvent
            {
                DeviceState = Localization.LocalizationManager.Translate(
                    Localization.EnumToTranslatableKey.GetKey(mode))
            });
            return mode;
        }
    }
}
