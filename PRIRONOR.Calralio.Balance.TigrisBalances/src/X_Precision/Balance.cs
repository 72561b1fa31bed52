using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision
{
    /// <summary>
    /// Balance class for Tigris X_Precision balances.
    /// </summary>
    public class Balance : TigrisBalances.Balance
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Balance" /> class.
        /// </summary>
        /// <param name="sicsClient">The instance of <see cref="ISicsClient" />.</param>
        /// <param name="modelDecomposer">The model decomposer for tigris balance.</param>
        /// <param name="eventNotifier">The event notifier.</param>
        /// <param name="builtInWeights">Built in weights implementation.</param>
        /// <param name="core">The core implementation.</param>
        public Balance(
            ISicsClient sicsClient,
            IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
        }

        /// <summary>
        /// Set a balance mode, waits until the device ready and publishes DeviceStateInfoEvent.
        /// </summary>
        /// <param name="mode">Balance mode weighing(default for ID14+) or service.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="waitForDeviceReady">Indicates whether refresh from balance is performed afterwards. Optional - default true.</param>
        public override async Task SetBalanceModeAsync(
            BalanceMode mode,
            CancellationToken cancellationToken,
            bool waitForDeviceReady)
        {
            // Any failure, including cancellation, clears the published device state so no stale
            // mode is shown, and is then rethrown to the caller.
            try
            {
                // XP0600 takes one integer argument: 1 selects service mode, any other mode sends
                // 0.
                SicsCommand sicsCommand = new StatusCommand(SicsClient, "XP0600", "I4");
                sicsCommand.AddArgument(mode == BalanceMode.ServiceMode ? 1 : 0);
                // The mode switch can take much longer than a normal command, so it gets a 30000
                // ms timeout.
                sicsCommand.TimeoutMs = 30000; // 30sec
                await sicsCommand.ExecuteAsync(cancellationToken);

                // Without this wait the caller may go on while the balance still reports an
                // unknown load range or an unstable reading after the switch.
                if (waitForDeviceReady)
                {
                    IWeightSample sample;
                    // This polls every 200 ms with no upper bound; only cancellation or a failing
                    // read ends it early, so a balance that never settles keeps it looping.
                    do
                    {
                        await Task.Delay(200, cancellationToken);

                        cancellationToken.ThrowIfCancellationRequested();
                        sample = await new WeightCommand(SicsClient, "SI", "S").ReadWeight(cancellationToken);
                    }
                    while (sample.LoadRange == LoadRange.Unknown || sample.IsStable == false);
                }

                // This fixed 3000 ms settle time runs whether or not the ready loop ran, so every
                // switch takes at least 3 seconds.
                await Task.Delay(3000, cancellationToken);

                EventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = LocalizationManager.Translate(mode.GetKey()) });
            }
            catch (System.Exception)
            {
                EventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = null });
                throw;
            }
        }

        /// <summary>
        /// Gets the unit of balance
        /// </summary>
        /// <param name="index">0 - primary, 1 - secondary</param>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the work.</param>
        /// <returns>Returns unit</returns>
        public override async Task<Weighing.Unit> GetUnitAsync(int index, CancellationToken cancellationToken)
        {
            // The result stays g when no response line matches the requested index.
            Weighing.Unit unit = Weighing.Unit.g;

            var sicsCommand = new ListReadCommand(
                SicsClient,
                (data) =>
                {
                    // Each M21 line must have exactly three fields; the second field is the unit
                    // index and the third is the unit id.
                    if (data.Count != 3)
                    {
                        throw new ResponseParsingException();
                    }

                    // Only index 0 and 1 can match, so any other index always returns g. If
                    // several lines match, the last one wins.
                    if (index == 0 && data[1] == "0")
                    {
                        // int.Parse throws FormatException on a non-numeric id, and that exception
                        // leaves this method.
                        unit = PRIRONOR.Calralio.Sics.Balance.Converter.UnitFromId(int.Parse(data[2]));
                    }

                    if (index == 1 && data[1] == "1")
                    {
                        unit = PRIRONOR.Calralio.Sics.Balance.Converter.UnitFromId(int.Parse(data[2]));
                    }
                },
                "M21");
            await sicsCommand.ExecuteAsync(cancellationToken);

            return unit;
        }

        /// <summary>
        /// Gets the inclination state of the balance.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The inclination state.</returns>
        public override async Task<InclinationState> GetInclinationState(CancellationToken cancellationToken)
        {
            try
            {
                return await base.GetInclinationState(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                // A syntax error means the balance does not support the inclination command, so
                // the state is reported as unknown rather than failing.
                return InclinationState.Unknown;
            }
            catch (System.Exception ex) when (ex.Message.StartsWith("Command failed with status I"))
            {
                return InclinationState.Error;
            }
            catch (System.Exception)
            {
                // Any other failure, including cancellation, is swallowed here, so callers never
                // see an exception from this method.
                return InclinationState.Unknown;
            }
        }
    }
}
