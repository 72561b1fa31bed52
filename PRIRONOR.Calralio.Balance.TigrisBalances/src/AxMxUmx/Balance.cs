/*
 * Adapts these balance models to the shared balance API by sending SICS commands through the
 * inherited SicsClient and turning their replies into settings, lists and dates. Reads build a
 * command object with a reply parser, run it with ExecuteAsync and collect what the parser
 * produced. Writes build a StatusCommand, append arguments and run it. The MinWeigh members treat
 * the balance as holding a single method, so results keyed by method use key 1 only. Read and save
 * members that belong together use the same XP0351, XP0349, XP0353 and XP0357 commands. The
 * environment and value-release capability reads fall back to all five modes when their query
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx
{
    /// <summary>
    /// Overrides the members of the shared TigrisBalances.Balance whose commands or reply layouts
    /// differ for these models; anything not overridden here keeps the base behavior.
    /// </summary>
    public class Balance
        : TigrisBalances.Balance
    {
        #region Fields

        // Environmental condition constants
        private const int Environment_VeryStable   =  1;
        private const int Environment_Stable       =  2;
        private const int Environment_Standard     =  4;
        private const int Environment_Unstable     =  8;
        private const int Environment_VeryUnstable = 16;

        // Weighing mode constants
        private const int ValueRelease_VeryFast     =  1;
        private const int ValueRelease_Fast         =  2;
        private const int ValueRelease_ReliablyFast =  4;
        private const int ValueRelease_Reliably     =  8;
        private const int ValueRelease_VeryReliably = 16;

        /// <summary>
        /// Receives the messages of exceptions that the reads below swallow or replace.
        /// </summary>
        private Logger logger = new Logger();

        #endregion

        #region Constructors

        /// <summary>
        /// All collaborators go straight to the base class; the SicsClient used by every command
        /// here comes from it.
        /// </summary>
        public Balance(
            ISicsClient sicsClient,
            IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier,
            IBuiltInWeights builtInWeights,
            ICore core)
            : base(
                  sicsClient, 
                  modelDecomposer, 
                  eventNotifier,
                  builtInWeights,
                  core)
        { }

        #endregion


        #region IBalance API Members

        /// <summary>
        /// Reports no inclination as an already completed task, without contacting the balance.
        /// </summary>
        public override Task<InclinationState> GetInclinationState(CancellationToken cancellationToken)
        {
            return Task.FromResult(InclinationState.None);
        }

        public override async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            // Any exception from the I14 reader, cancellation included, is swallowed, and the I4
            // query is tried instead.
            try
            {
                return await I14Reader.GetSerialNumberAsync(SicsClient, cancellationToken);
            }
            catch (Exception)
            {
                // fallback method
                var result = await new SingleReadCommand<string>(SicsClient,
                        data =>
                        {
                            // The I4 reply must hold exactly two fields; the serial number is the
                            // second field, returned unchanged.
                            if (data.Count != 2)
                                throw new ResponseParsingException();

                            return data[1];
                        },
                        "I4", "I4")
                    { TimeoutMs = 3000}
                    .ExecuteAsync(cancellationToken, true);
                return result;
            }
        }

        public override async Task<IList<WeighingMode>> GetWeighingModesAsync(CancellationToken cancellationToken)
        {
            // XP0348 returns an integer mask that WeighingModes.GetWeighingModes expands into the
            // list. Unlike the two reads below, this read has no fallback, so a failure reaches
            // the caller.
            var modes = await new SingleIntReadCommand(SicsClient, "XP0348").ExecuteAsync(cancellationToken, true);
            return WeighingModes.GetWeighingModes(modes);
        }

        public override async Task<IList<EnvironmentMode>> GetEnvironmentModesAsync(CancellationToken cancellationToken)
        {
            int modes;
            try
            {
                modes = await new SingleIntReadCommand(SicsClient, "XP0371").ExecuteAsync(cancellationToken, true);
            }
            catch (Exception e)
            {
                // The failure is only logged, so the caller still receives a full list of modes
                // and cannot tell it was assumed.
                logger.Error(e.Message);
                modes = Environment_VeryStable | Environment_Stable | Environment_Standard | Environment_Unstable | Environment_VeryUnstable;
            }
            return EnvironmentModes.GetEnvironmentModes(modes);
        }

        public override async Task<IList<ValueRelease>> GetValueReleasesAsync(CancellationToken cancellationToken)
        {
            int modes;
            try
            {
                // Same pattern as the environment read: the mask comes from XP0372, or from the
                // all-modes value if the read throws.
                modes = await new SingleIntReadCommand(SicsClient, "XP0372").ExecuteAsync(cancellationToken, true);
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
                modes = ValueRelease_VeryFast | ValueRelease_Fast | ValueRelease_ReliablyFast | ValueRelease_Reliably | ValueRelease_VeryReliably;
            }
            return ValueReleases.GetValueReleases(modes);
        }

        public override async Task<Tuple<string, string>[]> GetMinWeighNameAndTestParametersListAsync(CancellationToken cancellationToken)
        {
            List<Tuple<string, string>> minWeighList = new List<Tuple<string, string>>();

            await new ListReadCommand(SicsClient, (data) =>
            {
                // Each XP0351 line must have exactly two fields; the second field serves as both
                // the name and the test parameters in the tuple.
                if (data.Count != 2)
                    throw new ResponseParsingException();

                minWeighList.Add(new Tuple<string, string>(data[1], data[1]));
            }, "XP0351").ExecuteAsync(cancellationToken, true, false);

            return minWeighList.ToArray();
        }

        public override async Task<Tuple<string, string>[]> GetMinWeighSettingsListAsync(CancellationToken cancellationToken)
        {
            List<Tuple<string, string>> minWeighList = new List<Tuple<string, string>>();

            await new ListReadCommand(SicsClient, (data) =>
            {
                // Each XP0349 line must have four fields. The tuple pairs field 2 with a text
                // joining fields 2 and 3, so fields "A" and "B" give ("A", "A, B"). Field 1 is not
                // used here.
                if (data.Count != 4)
                    throw new ResponseParsingException();

                minWeighList.Add(new Tuple<string, string>(data[2], data[2] + ", " + data[3]));
            }, "XP0349").ExecuteAsync(cancellationToken, true, false);

            return minWeighList.ToArray();
        }

        public override async Task<Dictionary<int, Tuple<string, string>>> GetMinWeighMethodsListAsync(CancellationToken cancellationToken)
        {
            Dictionary<int, Tuple<string, string>> minWeighList = new Dictionary<int, Tuple<string, string>>();

            await new ListReadCommand(SicsClient, (data) =>
            {
                if (data.Count != 2)
                    throw new ResponseParsingException();

                // Every XP0351 line is stored under method key 1, so the reply is expected to
                // carry one line. A second line would make Dictionary.Add throw ArgumentException.
                int method = 1;
                minWeighList.Add(method, new Tuple<string, string>(data[1], data[1]));
            }, "XP0351").ExecuteAsync(cancellationToken, true, false);

            return minWeighList;
        }

        public override async Task<Tuple<string, string>> GetMinWeighMethodAsync(int methodIndex, CancellationToken cancellationToken)
        {
            Tuple<string, string> minWeigh = null;

            // Reads the same XP0351 list as the method list. With several lines the last one
            // overwrites minWeigh, and with no lines the result stays null.
            await new ListReadCommand(SicsClient, (data) =>
            {
                if (data.Count != 2)
                    throw new ResponseParsingException();

                minWeigh = new Tuple<string, string>(data[1], data[1]);
            }, "XP0351").ExecuteAsync(cancellationToken, true, false);

            return minWeigh;
        }

        public override async Task<Dictionary<int, Dictionary<int, Tuple<string, string>>>> GetMinWeighLimitsListAsync(CancellationToken cancellationToken)
        {
            Dictionary<int, Dictionary<int, Tuple<string, string>>> minWeighList = new Dictionary<int, Dictionary<int, Tuple<string, string>>>();

            await new ListReadCommand(SicsClient, (data) =>
            {
                if (data.Count != 4)
                    throw new ResponseParsingException();

                // All limits are nested under method key 1. Field 1 is the limit index, and fields
                // 2 and 3 form its value pair.
                int method = 1;
                if (!minWeighList.ContainsKey(method))
                {
                    minWeighList.Add(method, new Dictionary<int, Tuple<string, string>>());
                }

                Dictionary<int, Tuple<string, string>> limits = minWeighList[method];

                int index;
                // A non-numeric index is treated as a parsing error and is not skipped.
                if (!int.TryParse(data[1], out index))
                    throw new ResponseParsingException();

                // For a repeated index the first line wins and later lines are ignored, so Add
                // cannot throw here.
                if (!limits.ContainsKey(index))
                {
                    limits.Add(index, new Tuple<string, string>(data[2], data[3]));
                }
            }, "XP0349").ExecuteAsync(cancellationToken, true, false);

            return minWeighList;
        }

        public override async Task<Dictionary<int, Tuple<string, string>>> GetMinWeighLimitsAsync(
            int methodIndex, 
            CancellationToken cancellationToken)
        {
            // Builds the same index-to-pair map as the list variant from XP0349, without the outer
            // method level.
            Dictionary<int, Tuple<string, string>> minWeighLimits = new Dictionary<int, Tuple<string, string>>();

            await new ListReadCommand(SicsClient, (data) =>
            {
                if (data.Count != 4)
                    throw new ResponseParsingException();

                int index;
                if (!int.TryParse(data[1], out index))
                    throw new ResponseParsingException();

                if (!minWeighLimits.ContainsKey(index))
                {
                    minWeighLimits.Add(index, new Tuple<string, string>(data[2], data[3]));
                }
            }, "XP0349").ExecuteAsync(cancellationToken, true, false);

            return minWeighLimits;
        }

        public override async Task<Dictionary<int, WeighingSetting>> GetMinWeighWeighingParametersListAsync(CancellationToken cancellationToken)
        {
            Dictionary<int, WeighingSetting> minWeighWeighingParameters = new Dictionary<int, WeighingSetting>();

            await new ListReadCommand(SicsClient, (data) =>
            {
                // Each XP0353 line has three fields: a numeric type selector in field 1 and a
                // numeric id in field 2.
                if (data.Count != 3)
                    throw new ResponseParsingException();

                int method = 1;
                if (!minWeighWeighingParameters.ContainsKey(method))
                {
                    minWeighWeighingParameters.Add(method, new WeighingSetting());
                }

                int dataType;
                if (!int.TryParse(data[1], out dataType))
                    throw new ResponseParsingException();

                int dataValue;
                if (!int.TryParse(data[2], out dataValue))
                    throw new ResponseParsingException();

                try
                {
                    // Type 0 sets the weighing mode, 1 the environment mode and 2 auto zero. An
                    // unknown type is thrown inside the try, so it is also logged before being
                    // replaced.
                    switch (dataType)
                    {
                        case 0:
                            minWeighWeighingParameters[method].WeighingMode = Converter.WeighingModeFromId(dataValue);
                            break;
                        case 1:
                            minWeighWeighingParameters[method].EnvironmentMode = Converter.EnvironmentalConditionFromId(dataValue);
                            break;
                        case 2:
                            minWeighWeighingParameters[method].AutoZero = Converter.AutoZeroStateFromId(dataValue);
                            break;
                        default:
                            throw new ResponseParsingException();
                    }
                }
                catch (Exception ex)
                {
                    // Converter failures and unknown types are logged and replaced by a fresh
                    // ResponseParsingException, so the caller never sees the original exception
                    // type.
                    logger.Error(ex.Message);
                    throw new ResponseParsingException();
                }
            }, "XP0353").ExecuteAsync(cancellationToken, true, false);

            // Requires XP0353 to have produced at least one line. Otherwise key 1 is missing and
            // the indexer throws KeyNotFoundException.
            int index = 1;
            int dataValueVR = await new SingleIntReadCommand(SicsClient, "XP0357").ExecuteAsync(cancellationToken, true);
            minWeighWeighingParameters[index].ValueRelease = Converter.WeighingValueReleaseFromId(dataValueVR);

            return minWeighWeighingParameters;
        }

        public override async Task<WeighingSetting> GetMinWeighWeighingParametersAsync(
            int methodIndex, CancellationToken cancellationToken)
        {
            // Same parsing as the list variant, but it fills a single setting and replaces
            // failures without logging them.
            WeighingSetting minWeighWeighingParameters = new WeighingSetting();

            // Get weighing settings
            await new ListReadCommand(SicsClient, (data) =>
            {
                if (data.Count != 3)
                    throw new ResponseParsingException();

                int dataType;
                if (!int.TryParse(data[1], out dataType))
                    throw new ResponseParsingException();

                int dataValue;
                if (!int.TryParse(data[2], out dataValue))
                    throw new ResponseParsingException();
                try
                {
                    switch (dataType)
                    {
                        case 0:
                            minWeighWeighingParameters.WeighingMode = Converter.WeighingModeFromId(dataValue);
                            break;
                        case 1:
                            minWeighWeighingParameters.EnvironmentMode = Converter.EnvironmentalConditionFromId(dataValue);
                            break;
                        case 2:
                            minWeighWeighingParameters.AutoZero = Converter.AutoZeroStateFromId(dataValue);
                            break;
                        default:
                            throw new ResponseParsingException();
                    }
                }
                catch (Exception)
                {
                    throw new ResponseParsingException();
                }
            }, "XP0353")
                    .ExecuteAsync(cancellationToken, true, false);

            // Get value release; this setting does not depend on number of weighing methods
            int dataValueVR = await new SingleIntReadCommand(SicsClient, "XP0357").ExecuteAsync(cancellationToken, true);
            // The value release comes from XP0357 and is set only after the XP0353 list has been
            // parsed completely.
            minWeighWeighingParameters.ValueRelease = Converter.WeighingValueReleaseFromId(dataValueVR);


            return minWeighWeighingParameters;
        }
        
        public override async Task SaveMinWeighParametersAsync(
            int methodIndex, 
            string methodName, 
            string testParameters,
            CancellationToken cancellationToken)
        {
            // Writes testParameters as the only argument of XP0351, the command that the name and
            // method reads parse.
            await new StatusCommand(SicsClient, "XP0351")
                    .AddArgument(testParameters)
                    .ExecuteAsync(cancellationToken, true, false);
        }

        public override async Task SaveMinWeighSettingsAsync(
            int methodIndex, 
            int rangeIndex, 
            decimal tareValue,
            decimal smallestNetWeight, 
            CancellationToken cancellationToken)
        {
            // Sends the range index, tare value and smallest net weight in that order to XP0349,
            // the command that the settings and limit reads parse.
            await new StatusCommand(SicsClient, "XP0349")
                    .AddArgument(rangeIndex)
                    .AddArgument(tareValue)
                    .AddArgument(smallestNetWeight)
                    .ExecuteAsync(cancellationToken, true, false);
        }

        public override async Task SaveDueDateAsync(
            DateTime dueDateTime,
            CancellationToken cancellationToken)
        {
            // The date is sent unquoted as day, month and four-digit year, separated by spaces and
            // preceded by a space.
            await new StatusCommand(SicsClient, "XP0350")
                .AddArgumentNoQuotes(dueDateTime.ToString(" dd MM yyyy")) // till the firmware is fixed we have to use non-standard format of sending
                .ExecuteAsync(cancellationToken, true, false);
        }

        public override async Task SaveMinWeighWeighingParametersAsync(
            int methodIndex,
            WeighingSetting weighingSettings,
            CancellationToken cancellationToken)
        {
            // Writes in four separate commands: XP0353 type 0 (weighing mode), XP0353 type 1
            // (environment), XP0357 (value release), then XP0353 type 2 (auto zero). The type
            // numbers must match the ones parsed in the reads. A failing command stops the
            // sequence, and the earlier writes stay applied.
            await new StatusCommand(SicsClient, "XP0353")
                    .AddArgument((0))
                    .AddArgument(Converter.IdFromWeighingMode(weighingSettings.WeighingMode))
                    .ExecuteAsync(cancellationToken, true, false);

            await new StatusCommand(SicsClient, "XP0353")
                    .AddArgument(1)
                    .AddArgument(Converter.IdFromEnvironmentalCondition(weighingSettings.EnvironmentMode))
                    .ExecuteAsync(cancellationToken, true, false);

            await new StatusCommand(SicsClient, "XP0357")
                    .AddArgument(Converter.IdFromWeighingValueRelease(weighingSettings.ValueRelease))
                    .ExecuteAsync(cancellationToken, true, false);

            await new StatusCommand(SicsClient, "XP0353")
                    .AddArgument(2)
                    .AddArgument(Converter.IdFromAutoZeroState(weighingSettings.AutoZero))
                    .ExecuteAsync(cancellationToken, true, false);
        }

        public override async Task<DateTime> GetMinWeighNextTestDateAsync(CancellationToken cancellationToken)
        {
            DateTime nextTestDate = await new SingleReadCommand<DateTime>(SicsClient, (data) =>
            {
                // I17 must return four fields, read as day, month and year at indexes 1, 2 and 3.
                // Non-numeric fields make int.Parse throw FormatException. Impossible values make
                // the DateTime constructor throw ArgumentOutOfRangeException.
                if (data.Count != 4)
                    throw new ResponseParsingException();

                return new DateTime(
                    int.Parse(data[3]),
                    int.Parse(data[2]),
                    int.Parse(data[1]));
            }, "I17")
                .ExecuteAsync(cancellationToken, true);

            return nextTestDate;
        }

        public override async Task RestartSoftwareAsync(CancellationToken cancellationToken)
        {
            // After RestartAsync returns, the method waits 5 s so that the balance can come back.
            // Cancelling during the wait throws TaskCanceledException.
            await this.RestartAsync(cancellationToken, false);
            await Task.Delay(5000, cancellationToken);
        }
        #endregion

        #region Functions

        public override async Task SetMinWeighMethod(int methodNumber, CancellationToken cancellationToken)
        {
            // Sends nothing to the balance; it only pauses for 500 ms and throws
            // TaskCanceledException if cancelled.
            await Task.Delay(500, cancellationToken);
        }

        #endregion

    }
}
