/*
 * Reads and writes the balance's minimum-weighing configuration over a SICS client, using text
 * commands whose responses arrive as lists of string fields. Several single-value queries parse
 * one field each and fall back to 0, null or false when the text does not parse.
 * LoadMinWeighSettingsCollectionAsync fills the entry collection line by line through
 * ProcessResponse, then groups consecutive entries that share a tolerance profile.
 * SaveMinweighEntryAsync and the delete method send the same fields back, so an entry read here
 * can be written unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class MinWeighSettingsManager : IMinWeighSettingsManager, ISharedExtension
    {
        private readonly ISicsClient _sicsClient;
        /// <summary>
        /// Read-only views over the private collections; consumers see every change, but only
        /// LoadMinWeighSettingsCollectionAsync adds or removes items.
        /// </summary>
        public ReadOnlyObservableCollection<IMinWeighSettings> MinWeighSettingsCollection { get;}
        public ReadOnlyObservableCollection<IMinWeighGroup> MinWeighGroups { get; }
        private Logger Logger = new Logger();
        private readonly ObservableCollection<IMinWeighSettings> _minWeighSettingsCollection =
            new ObservableCollection<IMinWeighSettings>();
        private readonly ObservableCollection<IMinWeighGroup> _minWeighGroups =
            new ObservableCollection<IMinWeighGroup>();

        public MinWeighSettingsManager(ISicsClient sicsClient)
        {
            // A null client is rejected here, so every command below can use the client without
            // checking.
            if (sicsClient == null)
                throw new ArgumentNullException(nameof(sicsClient));
            _sicsClient = sicsClient;
            MinWeighSettingsCollection = new ReadOnlyObservableCollection<IMinWeighSettings>(_minWeighSettingsCollection);
            MinWeighGroups = new ReadOnlyObservableCollection<IMinWeighGroup>(_minWeighGroups);
        }

        /// <summary>
        /// Sends XP0339 and expects exactly six fields; another count throws, while unparsable
        /// fields give null instead of an exception. Field 1 is used both as the range position and
        /// as the second Weight argument for both limits. For example, fields [_, "2", "0.01",
        /// "220", "5", "3"] give position 2, weights 0.01 and 220 built with 2, ident number 5 and
        /// max range size 3.
        /// </summary>
        public async Task<ITotalRangeDefinition> GetTotalRangeDefinitionAsync(CancellationToken cancellationToken)
        {
            var innerCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            return await new SingleReadCommand<TotalRangeDefinition>(_sicsClient, data =>
                {
                    if (data.Count != 6)
                        throw new ResponseParsingException();
                    int intRangePosition, intRangeIdentnumber, intMaxRangeSize;
                    decimal decMinMaxRange, decMaxMaxRange;
                    if (int.TryParse(data[1], out intRangePosition)
                        && decimal.TryParse(data[2], NumberStyles.Any, CultureInfo.InvariantCulture, out decMinMaxRange)
                        && decimal.TryParse(data[3], NumberStyles.Any, CultureInfo.InvariantCulture, out decMaxMaxRange)
                        && int.TryParse(data[4], NumberStyles.Any, CultureInfo.InvariantCulture, out intRangeIdentnumber)
                        && int.TryParse(data[5], NumberStyles.Any, CultureInfo.InvariantCulture, out intMaxRangeSize))
                    {
                        return new TotalRangeDefinition(intRangePosition, new Weight(decMinMaxRange, intRangePosition),
                            new Weight(decMaxMaxRange, intRangePosition), intRangeIdentnumber, intMaxRangeSize);
                    }
                    else
                    {
                        return null;
                    }
                }
                , "XP0339").ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Sends XP0330 and reads field 3 of a four-field response: a value below 2 yields false
        /// and 2 or more yields true, so "1" gives false and "3" gives true. Text that does not
        /// parse leaves 0 and therefore false.
        /// </summary>
        public async Task<bool> GetIsAutoZeroChangeable(CancellationToken cancellationToken)
        {
            var innerCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            #pragma warning disable 219
            // This starting value is overwritten twice: by TryParse inside the parser and then by
            // the 0 or 1 that the command returns.
            int autoZeroFunctionSettings = 0;
            #pragma warning restore 219
            autoZeroFunctionSettings = await new SingleReadCommand<int>(_sicsClient, data =>
                {
                    if (data.Count != 4)
                        throw new ResponseParsingException();
                    int.TryParse(data[3], out autoZeroFunctionSettings);
                    if (autoZeroFunctionSettings < 2)
                        return 0;
                    return 1;
                }
                , "XP0330").ExecuteAsync(cancellationToken);
            return (autoZeroFunctionSettings != 0);
        }

        /// <summary>
        /// Sends XP0371 and takes field 1 of a three-field response; if that field does not parse,
        /// the result is 0, and any other field count throws.
        /// </summary>
        public async Task<int> GetAllowedEnviromentsAsync(CancellationToken cancellationToken)
        {
            var innerCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            #pragma warning disable 219
            int enviroments = 0;
            #pragma warning restore 219
            enviroments = await new SingleReadCommand<int>(_sicsClient, data =>
                {
                    if (data.Count != 3)
                        throw new ResponseParsingException();
                    int intEnviroments;
                    if (int.TryParse(data[1], out intEnviroments))
                        return intEnviroments;
                    return 0;
                }
                , "XP0371").ExecuteAsync(cancellationToken);
            return enviroments;
        }

        /// <summary>
        /// Same pattern as the environments query, using XP0372: field 1 of three, or 0 if it does
        /// not parse.
        /// </summary>
        public async Task<int> GetAllowedValueReleasesAsync(CancellationToken cancellationToken)
        {
            var innerCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            #pragma warning disable 219
            int valueReleases = 0;
            #pragma warning restore 219
            valueReleases = await new SingleReadCommand<int>(_sicsClient, data =>
                {
                    if (data.Count != 3)
                        throw new ResponseParsingException();
                    int intValueReleases;
                    if (int.TryParse(data[1], out intValueReleases))
                        return intValueReleases;
                    return 0;
                }
                , "XP0372").ExecuteAsync(cancellationToken);
            return valueReleases;
        }

        /// <summary>
        /// Same pattern using XP0348: field 1 of a three-field response, or 0 if it does not parse.
        /// </summary>
        public async Task<int> GetAllowedFiltersAsync(CancellationToken cancellationToken)
        {
            var innerCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            #pragma warning disable 219
            int filters = 0;
            #pragma warning restore 219
            filters = await new SingleReadCommand<int>(_sicsClient, data =>
                {
                    if (data.Count != 3)
                        throw new ResponseParsingException();
                    int intFilters;
                    if (int.TryParse(data[1], out intFilters))
                        return intFilters;
                    return 0;
                }
                , "XP0348").ExecuteAsync(cancellationToken);
            return filters;
        }

        /// <summary>
        /// Deletes entries from the highest position down to the lowest, sending XM1076 with the
        /// profile id and the 1-based position; mWCount 3 sends positions 3, 2 and 1, and zero or a
        /// negative count sends nothing.
        /// </summary>
        public async Task<bool> DeleteAllMinWeighDataAsync(ulong toleranceProfileId, int mWCount,
            CancellationToken cancellationToken)
        {
            for (var i = mWCount - 1; i >= 0; i--)
            {
                try
                {
                    await new StatusCommand(_sicsClient, "XM1076")
                        .AddArgument(toleranceProfileId)
                        .AddArgument(i + 1)
                        .ExecuteAsync(cancellationToken);
                }
                catch (CommandFailedException)
                {
                }
            }
            return true;
        }

        public async Task LoadMinWeighSettingsCollectionAsync(CancellationToken cancellationToken)
        {
            var minWeighGroup = new MinWeighGroup();
            // Both collections are cleared before reading, so a repeated load replaces the old
            // entries instead of appending to them.
            _minWeighSettingsCollection.Clear();
            _minWeighGroups.Clear();
            var actMinWeighName = "";
            var actWeighingTolerance = 0.0;
            var actSafetyFactor = 0.0;
            ulong actToleranceProfileId = 0;
            try
            {
                // ProcessResponse runs once per response line and adds one entry per twelve-field
                // line.
                await new ListReadCommand(_sicsClient, ProcessResponse, "XM1075")
                    .ExecuteAsync(cancellationToken);
            }
            catch (Exception exc)
            {
                // A failure is only logged, so grouping still runs over whatever lines had arrived
                // before the error.
                Logger.Error(exc);
            }
            // The trackers are seeded from the first entry, so that entry takes the same-profile
            // branch and goes into the initial group instead of closing an empty one.
            if (_minWeighSettingsCollection.Count > 0)
            {
                actMinWeighName = _minWeighSettingsCollection[0].MinWeighCertivicateId;
                actWeighingTolerance = _minWeighSettingsCollection[0].MinWeighAccurcy;
                actSafetyFactor = _minWeighSettingsCollection[0].MinWeighSavetyFactor;
                actToleranceProfileId = _minWeighSettingsCollection[0].ToleranceProfileId;
            }
            // Only consecutive entries with the same profile id share a group: ids 5, 5, 7, 5 give
            // three groups. In the same-profile branch the header takes the values carried over
            // from the previous entry, so a group's header ends up with the values of its
            // next-to-last entry, or of its only entry.
            foreach (var item in _minWeighSettingsCollection)
            {
                if (actToleranceProfileId != item.ToleranceProfileId)
                {
                    // A change of profile id closes the current group and opens a new one, whose
                    // header is taken from the entry that triggered the change.
                    _minWeighGroups.Add(minWeighGroup);
                    minWeighGroup = new MinWeighGroup();
                    actMinWeighName = item.MinWeighCertivicateId;
                    actWeighingTolerance = item.MinWeighAccurcy;
                    actSafetyFactor = item.MinWeighSavetyFactor;
                    minWeighGroup.MinWeighCertivicateIdName = actMinWeighName;
                    minWeighGroup.WeighingTolerance = actWeighingTolerance;
                    minWeighGroup.SafetyFactor = actSafetyFactor;
                    minWeighGroup.MinWeighSettingsList.Add(item);
                    actToleranceProfileId = item.ToleranceProfileId;
                }
                else
                {
                    minWeighGroup.WeighingTolerance = actWeighingTolerance;
                    minWeighGroup.SafetyFactor = actSafetyFactor;
                    minWeighGroup.MinWeighCertivicateIdName = actMinWeighName;
                    minWeighGroup.MinWeighSettingsList.Add(item);
                }
                actMinWeighName = item.MinWeighCertivicateId;
                actWeighingTolerance = item.MinWeighAccurcy;
                actSafetyFactor = item.MinWeighSavetyFactor;
            }
            // The last open group is added here; with no entries loaded, this still adds one empty
            // group.
            _minWeighGroups.Add(minWeighGroup);
        }

        /// <summary>
        /// Handles one response line from XM1075. A single-field line "A" adds nothing, and any
        /// other count apart from twelve throws. Fields 1 to 11 map in order to profile id,
        /// position, type id, certificate id, accuracy, safety factor, expansion factor, tare
        /// value, tare unit id, minimum weight value and unit id. The Parse calls throw on
        /// malformed text rather than skipping the line; the decimal numbers use the invariant
        /// culture, so a dot is always the decimal separator.
        /// </summary>
        private void ProcessResponse(IReadOnlyList<string> data)
        {
            int expectedNumberOfParameters = 12;
            if (data.Count != expectedNumberOfParameters)
            {
                if ((data.Count == 1) && (data[0] == "A"))
                    return;
                throw new ResponseParsingException();
            }

            var minWeighSettings = new MinWeighSettings();
            minWeighSettings.ToleranceProfileId = ulong.Parse(data[1]);
            minWeighSettings.IndexOfMinWeighSetting = int.Parse(data[2]);
            minWeighSettings.MinWeighType = Converter.MinWeighTypeFromId(int.Parse(data[3]));
            minWeighSettings.MinWeighCertivicateId = data[4];
            minWeighSettings.MinWeighAccurcy = double.Parse(data[5], CultureInfo.InvariantCulture);
            minWeighSettings.MinWeighSavetyFactor = double.Parse(data[6], CultureInfo.InvariantCulture);
            minWeighSettings.MinWeighExpansionFactor = double.Parse(data[7], CultureInfo.InvariantCulture);
            minWeighSettings.MinWeighTareValue = double.Parse(data[8], CultureInfo.InvariantCulture);
            minWeighSettings.MinWeighTareUnit = Converter.UnitFromId(int.Parse(data[9]));
            minWeighSettings.MinWeighValue = double.Parse(data[10], CultureInfo.InvariantCulture);
            minWeighSettings.MinWeighUnit = Converter.UnitFromId(int.Parse(data[11]));
            minWeighSettings.MinWeighMinimumWeight = "";
            minWeighSettings.MinAllowedMinWeight = 0.000000001;
            minWeighSettings.MaxAllowedMinWeight = minWeighSettings.MinWeighValue;
            _minWeighSettingsCollection.Add(minWeighSettings);
        }

        /// <summary>
        /// Writes one entry with XM1075, sending the eleven values in the same order as
        /// ProcessResponse reads them. The decimal numbers are formatted with the invariant
        /// culture. A CommandFailedException yields false; other exceptions propagate to the
        /// caller.
        /// </summary>
        public async Task<bool> SaveMinweighEntryAsync(IMinWeighSettings minweighSettings,
            CancellationToken cancellationToken)
        {
            try
            {
                await new StatusCommand(_sicsClient, "XM1075")
                    .AddArgument(minweighSettings.ToleranceProfileId)
                    .AddArgument(minweighSettings.IndexOfMinWeighSetting)
                    .AddArgument(Converter.IdFromMinWeighType(minweighSettings.MinWeighType))
                    .AddArgument(minweighSettings.MinWeighCertivicateId)
                    .AddArgument(minweighSettings.MinWeighAccurcy.ToString(CultureInfo.InvariantCulture))
                    .AddArgument(minweighSettings.MinWeighSavetyFactor.ToString(CultureInfo.InvariantCulture))
                    .AddArgument(minweighSettings.MinWeighExpansionFactor.ToString(CultureInfo.InvariantCulture))
                    .AddArgument(minweighSettings.MinWeighTareValue.ToString(CultureInfo.InvariantCulture))
                    .AddArgument(Converter.IdFromUnit(minweighSettings.MinWeighTareUnit))
                    .AddArgument(minweighSettings.MinWeighValue.ToString(CultureInfo.InvariantCulture))
                    .AddArgument(Converter.IdFromUnit(minweighSettings.MinWeighUnit))
                    .ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException)
            {
                return false;
            }
            return true;
        }
    }
}
