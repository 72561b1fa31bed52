/*
 * Adds device-specific queries and overrides to the inherited balance for a weighing device
 * reached over SICS commands. Each query builds a command object on SicsClient, parses the token
 * list the device returns, and throws ResponseParsingException when the token count or a value
 * does not match. Model names and system index values are cached in fields after their first
 * successful read. GetUnitAsync relies on HasTerminal, and both system index getters fill their
 * values through GetSystemIndex. Changing the balance mode publishes a DeviceStateInfoEvent,
 * whether the change succeeds or fails.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Unit = PRIRONOR.Calralio.Balance.Weighing.Unit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt
{
    public class Balance : XP.Balance
    {
        #region Fields

        /// <summary>
        /// Filled by GetSystemIndex from the reply row whose index token is "1"; null until such a
        /// row has been seen.
        /// </summary>
        private string? _electronicUnit;

        /// <summary>
        /// Filled by GetSystemIndex from the reply row whose index token is "2"; null until such a
        /// row has been seen.
        /// </summary>
        private string? _currentBridgeSystemNumber;

        /// <summary>
        /// Cached model names. HasTerminal compares them, and a differing bridge model means a
        /// separate terminal is present.
        /// </summary>
        private string? _mainModel;
        private string? _bridgeModel;

        private readonly IBalanceInfo _balanceInfo;

        #endregion

        #region Constructors

        public Balance(ISicsClient sicsClient, IBalanceInfo balanceInfo, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier, IBuiltInWeights builtInWeights, ICore core) : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
            _balanceInfo = balanceInfo;
        }

        #endregion

        #region Methods.

        /// <summary>
        /// Resolves the main model once, asking the device first and falling back to
        /// _balanceInfo.ModelName on a ConnectorException. The bridge model is then derived from
        /// it, so _modelDecomposer must be a ModelDecomposer or the cast throws. If that lookup
        /// rejects the name with an ArgumentException, the stored name replaces the main model and
        /// the lookup is retried once; a second failure propagates.
        /// </summary>
        public async Task<bool> HasTerminal(CancellationToken cancellationToken)
        {
            if (_mainModel == null)
            {
                try
                {
                    _mainModel = await GetModelNameAsync(cancellationToken);
                }
                catch (ConnectorException)
                {
                    _mainModel = _balanceInfo.ModelName;
                }
            }

            try
            {
                // Once a bridge model is stored, later calls skip the lookup entirely.
                _bridgeModel ??= ((ModelDecomposer)_modelDecomposer).GetBridgeModelByBalanceModel(_mainModel);
            }
            catch (ArgumentException)
            {
                _mainModel = _balanceInfo.ModelName;
                _bridgeModel = ((ModelDecomposer)_modelDecomposer).GetBridgeModelByBalanceModel(_mainModel);
            }
            
            // For example, if the decomposer maps a main model to a different bridge name, this
            // returns true; if it maps to the same name, it returns false.
            return _mainModel != _bridgeModel;
        }

        public Task<string> GetLcdType(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "XA1005").ExecuteAsync(cancellationToken);
        }

        public async Task<string> GetTerminalMemoryBadDataBlocks(CancellationToken cancellationToken)
        {
            // The reply must have exactly three tokens, and only the third is returned.
            return await new SingleReadCommand<string>(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                return data[2];
            }, "XA0001").ExecuteAsync(cancellationToken);
        }
        /// <summary>
        /// Lazy: while the field is still null, each call runs the whole system index query again.
        /// </summary>
        public async Task<string> GetElectronicUnit(CancellationToken cancellationToken)
        {
            if (_electronicUnit == null)
            {
                await GetSystemIndex(cancellationToken);
            }

            return _electronicUnit!;
        }

        public async Task<string> GetCurrentBridgeSystemNumber(CancellationToken cancellationToken)
        {
            if (_currentBridgeSystemNumber == null)
            {
                await GetSystemIndex(cancellationToken);
            }

            return _currentBridgeSystemNumber!;
        }

        /// <summary>
        /// The parser sorts each reply by its second token: "1" stores the electronic unit, "2"
        /// stores the bridge system number, and any other value is ignored. A reply with a token
        /// count other than three throws. This method only fills both cached fields and returns
        /// nothing.
        /// </summary>
        private async Task GetSystemIndex(CancellationToken cancellationToken)
        {
            SicsCommand command = new ListReadCommand(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                switch (data[1])
                {
                    case "1":
                        {
                            //Электронный блок
                            _electronicUnit = data[2];

                            break;
                        }
                    case "2":
                        {
                            //Мостовой блок
                            _currentBridgeSystemNumber = data[2];

                            break;
                        }
                    default:
                        {
                            break;
                        }
                }


            }, "XP0345");

            // The timeout is raised to 10000 ms for this query.
            command.TimeoutMs = 10000;

            await command.ExecuteAsync(cancellationToken, true, false);
        }

        public Task<string> GetServiceCounter(CancellationToken cancellationToken)
        {
            return new SingleStringReadCommand(SicsClient, "XP0323").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Tries I14Reader first. On any exception, it falls back to an I4 query that has a 3000 ms
        /// timeout, expects exactly two tokens and returns the second.
        /// </summary>
        public override async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await I14Reader.GetSerialNumberAsync(SicsClient, cancellationToken);
            }
            catch (Exception)
            {
                return await new SingleReadCommand<string>(SicsClient, data =>
                {
                    if (data.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }

                    return data[1];
                }, "I4", "I4") { TimeoutMs = 3000 }.ExecuteAsync(cancellationToken);
            }
        }

        /// <summary>
        /// Sends 1 for Metrology and 0 for every other mode, with a 30000 ms timeout.
        /// </summary>
        public override async Task SetBalanceModeAsync(BalanceMode mode, CancellationToken cancellationToken, bool waitForDeviceReady)
        {
            try
            {
                SicsCommand command = new StatusCommand(SicsClient, "XP0600", "I4");

                command.AddArgument(mode == BalanceMode.Metrology ? 1 : 0);

                command.TimeoutMs = 30000;

                await command.ExecuteAsync(cancellationToken, true, false);

                if (waitForDeviceReady)
                {
                    // Polls a weight sample every 200 ms until it is in range and stable. There is
                    // no iteration limit, so only cancellation or a failing read ends a device
                    // that never settles.
                    while (true)
                    {
                        await Task.Delay(200, cancellationToken);

                        cancellationToken.ThrowIfCancellationRequested();

                        var sample = await new WeightCommand(SicsClient, "SI", "S").ReadWeight(cancellationToken);

                        if (sample.LoadRange != LoadRange.OutOfRange && sample.IsStable)
                        {
                            break;
                        }
                    }
                }

                // A fixed 3000 ms pause follows, whether or not readiness was awaited, before the
                // translated mode name is published.
                await Task.Delay(3000, cancellationToken);

                EventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = Localization.LocalizationManager.Translate(Localization.EnumToTranslatableKey.GetKey(mode)) });
            }
            catch (Exception)
            {
                // On any failure the published device state is cleared to null, and then the
                // original exception is rethrown.
                EventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = null });

                throw;
            }
        }

        /// <summary>
        /// Starts from grams and overwrites it when a reply row matches the requested index. Index
        /// 0 matches row "0". Index 1 matches row "1" when a terminal exists, otherwise row "0".
        /// Any other index never matches and returns grams. The third token goes through int.Parse,
        /// so a non-numeric value throws FormatException.
        /// </summary>
        public override async Task<Unit> GetUnitAsync(int index, CancellationToken cancellationToken)
        {
            Unit unit = Unit.Grams;

            // The terminal check, and the device queries it may make, happens only for index 1.
            string? terminalRow = index == 1 ? (await HasTerminal(cancellationToken) ? "1" : "0") : null;

            SicsCommand command = new ListReadCommand(SicsClient, data =>
            {
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                if (index == 0 && data[1] == "0")
                {
                    unit = Converter.UnitFromId(int.Parse(data[2]));
                }

                if (index == 1 && data[1] == terminalRow)
                {
                    unit = Converter.UnitFromId(int.Parse(data[2]));
                }

            }, "M21");

            await command.ExecuteAsync(cancellationToken, true, false);

            return unit;
        }

        /// <summary>
        /// Queries the mode, the inclination, the auto zero setting and the environment mode in
        /// sequence; any failure in them propagates. Readability is optional. The condition is
        /// built with null as its third argument.
        /// </summary>
        public override async Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken)
        {
            var balanceMode = await GetBalanceModeAsync(cancellationToken);
            var inclinationState = await GetInclinationState(cancellationToken);
            var weighingSetting = new WeighingSetting
            {
                AutoZero = await new SingleReadCommand<AutoZero>(SicsClient, response =>
                {
                    if (response.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }

                    // Only "0" and "1" are valid here; any other token throws
                    // ResponseParsingException.
                    return response[1] switch
                    {
                        "0" => AutoZero.Disable,
                        "1" => AutoZero.Enable,
                        _ => throw new ResponseParsingException()
                    };
                }, "M03").ExecuteAsync(cancellationToken),
                EnvironmentMode = await new SingleReadCommand<EnvironmentMode>(SicsClient, response =>
                {
                    if (response.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }

                    return response[1] switch
                    {
                        "0" => EnvironmentMode.Normal,
                        "1" => EnvironmentMode.Economic,
                        "2" => EnvironmentMode.Fast,
                        "3" => EnvironmentMode.Unstable,
                        "4" => EnvironmentMode.Moisture,
                        _ => throw new ResponseParsingException()
                    };
                }, "M02").ExecuteAsync(cancellationToken)
            };

            // A device that answers M23 with a syntax error gets Readability.Unknown. Parsing
            // errors and other exceptions are not caught here and propagate.
            try
            {
                weighingSetting.Readability = await new SingleReadCommand<Readability>(SicsClient, response =>
                {
                    if (response.Count != 2)
                    {
                        throw new ResponseParsingException();
                    }

                    // Tokens "0" through "9" map in order from Highest to Low; anything else
                    // throws ResponseParsingException, which the catch below does not handle.
                    return response[1] switch
                    {
                        "0" => Readability.Highest,
                        "1" => Readability.Highest2,
                        "2" => Readability.Highest3,
                        "3" => Readability.High,
                        "4" => Readability.High2,
                        "5" => Readability.High3,
                        "6" => Readability.Enough,
                        "7" => Readability.Enough2,
                        "8" => Readability.Enough3,
                        "9" => Readability.Low,
                        _ => throw new ResponseParsingException()
                    };
                }, "M23").ExecuteAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                weighingSetting.Readability = Readability.Unknown;
            }

            return new Sics.Balance.BalanceCondition(balanceMode, inclinationState, null, weighingSetting);
        }

        #endregion
    }
}
