/*
 * Adapts the generic compact balance to this family by overriding the SICS exchanges for units,
 * range mode and the weighing-condition snapshot. Each query wraps a parser lambda that checks the
 * reply's field count and maps a code string to an enum value, throwing ResponseParsingException
 * when the reply doesn't fit. Mode reads and writes also publish the translated mode as the device
 * state through the event notifier. On failure they publish a null state and then rethrow.
 * GetBalanceCondition reads the mode first, so a failing mode read aborts the whole condition
 * query.
 */
namespace PRIRONOR.Calralio.Balance.DropLet
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Localization;
    using PRIRONOR.Calralio.Sics;
    using PRIRONOR.Calralio.Sics.Balance;

    public class Balance : CompactBalance
    {
        /// <summary>
        /// Kept alongside the base so the mode methods can publish device-state events; it is the
        /// same instance handed to the base constructor.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;

        public Balance(
            ISicsClient sicsClient,
            IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
            this._eventNotifier = eventNotifier;
            // The "DropLet:" keys of the family's menu, checklists and records.
            LocalizationManager.RegisterResourceManager(Properties.DropLetText.ResourceManager, "DropLet");
        }

        /// <summary>
        /// Answers Normal without talking to the device, so the condition built below always
        /// carries a Normal inclination.
        /// </summary>
        public override Task<InclinationState> GetInclinationState(CancellationToken cancellationToken)
        {
            // not suipported
            return Task.FromResult(InclinationState.Normal);
        }

        public override async Task<Weighing.Unit> GetDisplayUnitAsync(CancellationToken cancellationToken)
        {
            // The display unit is the M21 entry whose index field is "1"; the host unit, below, is
            // the entry whose index field is "0".
            return await this.GetUnitAsync(1, cancellationToken);
        }

        public override async Task<Weighing.Unit> GetHostUnitAsync(CancellationToken cancellationToken)
        {
            return await this.GetUnitAsync(0, cancellationToken);
        }

        public override async Task<Weighing.Unit> GetUnitAsync(int index, CancellationToken cancellationToken)
        {
            string cmd = "M21";
            // Fallback result when no reply line matches; the lambda writes into this captured
            // local, which is read only after ExecuteAsync has finished.
            Weighing.Unit unit = Weighing.Unit.Kilogram;

            ListReadCommand readCommand = new ListReadCommand(
                                              this.SicsClient,
                                              (IReadOnlyList<string> data) =>
                                                  {
                                                      // Every line of the list reply must have exactly
                                                      // three fields; any other count aborts the whole
                                                      // read.
                                                      if (data.Count != 3)
                                                      {
                                                          throw new ResponseParsingException();
                                                      }

                                                      // Only lines whose second field equals the requested
                                                      // index as text change the result, so any index
                                                      // other than 0 or 1 returns Kilogram. If several
                                                      // lines match, the last one wins.
                                                      if (index == 0 && data[1] == "0")
                                                      {
                                                          // Example: for index 0, a line whose fields 1 and 2
                                                          // are "0" and "2" sets the unit to UnitFromId(2).
                                                          // int.Parse throws on a non-numeric third field.
                                                          unit = Sics.Balance.Converter.UnitFromId(int.Parse(data[2]));
                                                      }

                                                      if (index == 1 && data[1] == "1")
                                                      {
                                                          unit = Sics.Balance.Converter.UnitFromId(int.Parse(data[2]));
                                                      }
                                                  },
                                              cmd);

            await readCommand.ExecuteAsync(cancellationToken);
            return unit;
        }

        /// <summary>
        /// Get the balance mode aktiv in the device.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>the active balance mode.</returns>
        public override async Task<BalanceMode> GetBalanceModeAsync(CancellationToken cancellationToken)
        {
            try
            {
                SingleReadCommand<BalanceMode> command = new SingleReadCommand<BalanceMode>(
                    this.SicsClient,
                    (IReadOnlyList<String> data) =>
                        {
                            // The reply must have exactly two fields, and only codes "0" and "2"
                            // are accepted. "1" or any other code throws and goes through the
                            // catch below.
                            if (data.Count != 2)
                            {
                                throw new ResponseParsingException();
                            }

                            switch (data[1])
                            {
                                case "0":
                                    return BalanceMode.SingleRange;
                                case "2":
                                    return BalanceMode.DualRange;
                                default:
                                    throw new ResponseParsingException();
                            }
                        },
                    "I26",
                    "I26")
                                    {
                                        // Gives the mode query up to 30000 ms before it times out.
                                        TimeoutMs = 30000
                                    };

                BalanceMode mode = await command.ExecuteAsync(cancellationToken, true);

                // Reached only after a successful parse, so listeners see the translated name of
                // the mode that was actually read.
                this._eventNotifier.Publish(
                    new DeviceStateInfoEvent
                        {
                            DeviceState = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(mode))
                        });

                return mode;
            }
            catch (Exception)
            {
                // Every exception, including cancellation, clears the published state with null
                // before being rethrown, so listeners don't keep showing a stale mode.
                this._eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = null });
                throw;
            }
        }

        public override async Task SetBalanceModeAsync(BalanceMode mode, CancellationToken cancellationToken, bool waitForDeviceReady)
        {
            try
            {
                SicsCommand command = new StatusCommand(this.SicsClient, "XP0600", "I4");
                // DualRange is sent as 1; every other mode, including SingleRange, is sent as 0.
                command.AddArgument(mode == BalanceMode.DualRange ? 1 : 0);
                command.TimeoutMs = 30000;
                await command.ExecuteAsync(cancellationToken, true, true);

                // Wake up display
                await new SingleStringReadCommand(this.SicsClient, "XM1070").ExecuteAsync(cancellationToken, false);
                await new StatusCommand(this.SicsClient, "XM1070").AddArgument("S").ExecuteAsync(cancellationToken, false, false);

                if (waitForDeviceReady)
                {
                    IWeightSample sample;
                    do
                    {
                        // Polls the weight every 200 ms until its load range is no longer
                        // InRangeTransient. The loop has no count limit, so it ends only on a
                        // settled sample, a failed read or cancellation.
                        await Task.Delay(200, cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                        sample = await new WeightCommand(this.SicsClient).ReadWeight(
                            cancellationToken);
                    }
                    while (sample.LoadRange == LoadRange.InRangeTransient);
                }

                // Reached only after the mode write, both display commands and any wait have
                // succeeded.
                this._eventNotifier.Publish(
                    new DeviceStateInfoEvent
                        {
                            DeviceState = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(mode))
                        });
            }
            catch (Exception)
            {
                // A failure at any step of the sequence clears the published state and rethrows to
                // the caller.
                this._eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = null });
                throw;
            }
        }

        public override async Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken)
        {
            // Not guarded, so a failing or unparseable mode read propagates and no condition is
            // built.
            BalanceMode balanceMode = await this.GetBalanceModeAsync(cancellationToken);

            InclinationState inclinationState = await this.GetInclinationState(cancellationToken);

            WeighingSetting weighingSetting = new WeighingSetting();

            // Any exception from the M01 read falls back to Unknown, including communication
            // errors and cancellation. Unrecognised codes also map to Unknown instead of throwing.
            try
            {
                weighingSetting.WeighingMode = await new SingleReadCommand<WeighingMode>(
                    this.SicsClient,
                    (IReadOnlyList<String> data) =>
                        {
                            if (data.Count != 2)
                            {
                                throw new ResponseParsingException();
                            }

                            switch (data[1])
                            {
                                case "0":
                                    return WeighingMode.OndemandInterval;
                                case "1":
                                    return WeighingMode.OndemandIntervalPOW;
                                case "2":
                                    return WeighingMode.StableOnly;
                                case "3":
                                    return WeighingMode.Autoprint_HFD;
                                case "4":
                                    return WeighingMode.StableOnly2;
                                default:
                                    return WeighingMode.Unknown;
                            }
                        },
                    "M01").ExecuteAsync(cancellationToken, true);
            }
            catch (Exception)
            {
                weighingSetting.WeighingMode = WeighingMode.Unknown;
            }

            // Not queried for this family, so it is always Unknown.
            weighingSetting.ValueRelease = ValueRelease.Unknown;

            // Unlike the neighbouring reads this one has no catch, so a code outside "0" to "4" or
            // a failed read makes the whole condition query throw.
            weighingSetting.EnvironmentMode = await new SingleReadCommand<EnvironmentMode>(
                this.SicsClient,
                (IReadOnlyList<String> data) =>
                    {
                        if (data.Count != 2)
                        {
                            throw new ResponseParsingException();
                        }

                        switch (data[1])
                        {
                            case "0":
                                return EnvironmentMode.VeryStable;
                            case "1":
                                return EnvironmentMode.Stable;
                            case "2":
                                return EnvironmentMode.Standard;
                            case "3":
                                return EnvironmentMode.Unstable;
                            case "4":
                                return EnvironmentMode.VeryUnstable;
                            default:
                                throw new ResponseParsingException();
                        }
                    },
                "M02").ExecuteAsync(cancellationToken, true);
            // Only SyntaxErrorException becomes Unknown here. Other errors propagate, such as a
            // ResponseParsingException from a code outside "0" to "5".
            try
            {
                weighingSetting.Readability = await new SingleReadCommand<Readability>(
                    this.SicsClient,
                (IReadOnlyList<String> data) =>
                    {
                        if (data.Count != 2)
                        {
                            throw new ResponseParsingException();
                        }

                        switch (data[1])
                        {
                            case "0":
                                return Readability.D1d;
                            case "1":
                                return Readability.D2d;
                            case "2":
                                return Readability.D3d;
                            case "3":
                                return Readability.D4d;
                            case "4":
                                return Readability.D5d;
                            case "5":
                                return Readability.D6d;
                            default:
                                throw new ResponseParsingException();
                        }
                    },
                "M23").ExecuteAsync(cancellationToken, true);
            }
            catch (SyntaxErrorException)
            {
                weighingSetting.Readability = Readability.Unknown;
            }

            // The third argument is passed as null; the condition carries the mode, the fixed
            // Normal inclination and the collected settings.
            return new BalanceCondition(balanceMode, inclinationState, null, weighingSetting);
        }
    }
}
