/*
 * Loads tolerance type data for the connected balance and reads units and numbers out of it.
 * GetDataForLftBalances first initializes the type data store on a background task. It then maps
 * the balance model name to a bridge model and asks the balance for its bridge Tdnr. With those
 * two it finds a type data set and returns one element of it, chosen by a Tdnr part. UnitsFromFile
 * turns a 32-bit mask into units, and the two XpEntry helpers read one space-separated token from
 * the first command starting with a given prefix. The only mutable state is the cached bridge
 * Tdnr, which GetDataForLftBalances writes and reads.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    /// <summary>
    /// DataForLftBalances
    /// </summary>
    public class DataForLftBalances
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataForLftBalances" /> class.
        /// </summary>
        /// <param name="typeDataStore">The type data store.</param>
        /// <param name="balanceInfo">The balance information.</param>
        /// <param name="decomposer">The decomposer.</param>
        /// <param name="balance">The balance.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The typeDataStore is null or
        /// The balanceInfo is null or
        /// The decomposer is null or
        /// The balance is null
        /// </exception>
        public DataForLftBalances(ITypeDataStore typeDataStore,
            IBalanceInfo balanceInfo, IModularBalanceModelDecomposer decomposer,
            IModularBalance balance)
        {
            // Every dependency is required, so a null argument fails at construction and not later
            // inside GetDataForLftBalances.
            _typeDataStore = typeDataStore ?? throw new ArgumentNullException(nameof(typeDataStore));
            _balanceInfo = balanceInfo ?? throw new ArgumentNullException(nameof(balanceInfo));
            _decomposer = decomposer ?? throw new ArgumentNullException(nameof(decomposer));
            _balance = balance ?? throw new ArgumentNullException(nameof(balance));
        }

        /// <summary>
        /// Gets the data for LFT balances.
        /// </summary>
        /// <param name="typeDataElementType">Type of the type data element.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">Balance data loading failed.</exception>
        public async Task<TypeDataElement> GetDataForLftBalances(TypeDataElementType typeDataElementType,
            CancellationToken cancellationToken)
        {
            try
            {
                // Initialize runs on a thread-pool task. The token can stop the task only before
                // it starts; once Initialize is running, it runs to completion.
                await Task.Run(() => { _typeDataStore.Initialize(); }, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Cancellation during initialization gives a null result instead of an exception,
                // so callers must check for null.
                return null;
            }
            catch (Exception exception)
            {
                // Any other failure is logged and then rethrown with its original stack trace by
                // the bare throw.
                Logger.Error("Balance data loading failed.", exception);
                throw;
            }

            var balanceModelDesignation = _balanceInfo.ModelName;
            // The type data set is searched by the bridge model, not by the balance model name
            // itself.
            var bridgeModelDesignation = _decomposer.GetBridgeModelByBalanceModel(balanceModelDesignation);

            try
            {
                // If this call throws ConnectorException or is cancelled, _bridgeTdnr keeps the
                // value it already had (its default on a first call), and the search below still
                // runs with that value.
                _bridgeTdnr = await _balance.GetBridgeTdnrAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                // ignored
            }
            catch (OperationCanceledException)
            {
                // ignored
            }


            // The lookup combines the bridge Tdnr read from the device with the bridge model
            // designation derived above.
            var typeDataSet = _typeDataStore.SearchTypeDataSet(_bridgeTdnr, bridgeModelDesignation);

            // ST elements are keyed by Tdnr part index 3 (the fourth part), and every other
            // element type by index 4.
            if (typeDataElementType == TypeDataElementType.ST)
                return _typeDataStore.GetTypeDataElement(typeDataElementType, typeDataSet.Tdnr.Parts[3]);
            return _typeDataStore.GetTypeDataElement(typeDataElementType, typeDataSet.Tdnr.Parts[4]);
        }

        /// <summary>
        /// Returns the units contained in the unitset.
        /// </summary>
        /// <param name="bitset">The set of units.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public IEnumerable<Unit> UnitsFromFile(uint bitset)
        {
            // Bits are scanned from least significant upward, so the result lists units in bit
            // order. For example, 0x81 has bits 0 and 7 set and yields Gram, then Pound.
            var retVal = new List<Unit>();

            for (var i = 0; i < 32; i++)
            {
                // Shift binds tighter than &, so this tests bit i of bitset.
                if ((bitset >> i & 1) == 1)
                {
                    switch (i)
                    {
                        case 0:
                            retVal.Add(Unit.Gram);
                            break;
                        case 1:
                            retVal.Add(Unit.Kilogram);
                            break;
                        case 2:
                            retVal.Add(Unit.Ton);
                            break;
                        case 3:
                            retVal.Add(Unit.Milligram);
                            break;
                        case 4:
                            retVal.Add(Unit.Microgram);
                            break;
                        case 5:
                            retVal.Add(Unit.Carat);
                            break;
                        case 6:
                            retVal.Add(Unit.Newton);
                            break;
                        case 7:
                            retVal.Add(Unit.Pound);
                            break;
                        case 8:
                            retVal.Add(Unit.Ounce);
                            break;
                        case 9:
                            retVal.Add(Unit.TroyOunce);
                            break;
                        case 10:
                            retVal.Add(Unit.Grain);
                            break;
                        case 11:
                            retVal.Add(Unit.Pennyweight);
                            break;
                        case 12:
                            retVal.Add(Unit.Momme);
                            break;
                        case 13:
                            retVal.Add(Unit.Mesghal);
                            break;
                        case 14:
                            retVal.Add(Unit.TaelHongkong);
                            break;
                        case 15:
                            retVal.Add(Unit.TaelSingapore);
                            break;
                        case 16:
                            retVal.Add(Unit.TaelTaiwan);
                            break;
                        case 17:
                            retVal.Add(Unit.Tical);
                            break;
                        case 18:
                            retVal.Add(Unit.Tola);
                            break;
                        case 19:
                            retVal.Add(Unit.Baht);
                            break;
                        case 20:
                            retVal.Add(Unit.PoundOunces);
                            break;
                        // Missing 21 - 24
                        case 25:
                            retVal.Add(Unit.None);
                            break;
                        case 26:
                            retVal.Add(Unit.Piece);
                            break;
                        case 27:
                            retVal.Add(Unit.Percent);
                            break;
                        case 28:
                            retVal.Add(Unit.CustomOne);
                            break;
                        case 29:
                            retVal.Add(Unit.CustomTwo);
                            break;
                        case 30:
                            retVal.Add(Unit.CurrencyOne);
                            break;
                        case 31:
                            retVal.Add(Unit.CurrencyTwo);
                            break;
                        // Only bits 21 to 24 reach this case. A mask with any of them set throws
                        // instead of skipping the bit, so 0x200000 (bit 21) fails the whole call.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            // A mask of 0 gives an empty list.
            return retVal;
        }

        /// <summary>
        /// Gets the weight data out of the given xp command.
        /// </summary>
        /// <param name="dataElement">The data element.</param>
        /// <param name="command">The xp command.</param>
        /// <param name="token">The token, 1-based.</param>
        /// <returns></returns>
        public Weight GetWeightDataFromXpEntry(TypeDataElement dataElement, string command, int token)
        {
            try
            {
                // The 1-based token becomes a 0-based index, so a token of 0 or less returns
                // Weight.Zero without looking at the commands.
                token--;
                if (token < 0)
                    return Weight.Zero;

                // ReSharper disable once RedundantAssignment
                _ = decimal.TryParse(dataElement.Commands.First(x => x.StartsWith(command)).Split(' ')[token],
                    System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out var retVal);
                // TryParse leaves retVal at 0 on failure, so an unparseable token gives a weight
                // built from 0. NumberStyles.Any with the invariant culture reads '.' as the
                // decimal point and accepts ',' group separators. For example, the command "XP1
                // 10.5 20" with prefix "XP1" and token 2 splits to index 1 and gives 10.5.
                return new Weight(retVal);
            }
            catch (Exception)
            {
                // A null element, no command with the prefix (First throws), or a token past the
                // last field (index out of range) all end here as Weight.Zero.
                return Weight.Zero;
            }
        }

        /// <summary>
        /// Gets the integer data out of the given xp command.
        /// </summary>
        /// <param name="dataElement">The data element.</param>
        /// <param name="command">The xp command.</param>
        /// <param name="token">The token, 1-based.</param>
        /// <returns></returns>
        public int GetIntDataFromXpEntry(TypeDataElement dataElement, string command, int token)
        {
            try
            {
                // As in the weight helper, a token of 1 selects the first field after the command
                // itself is split off as index 0.
                token--;
                if (token < 0)
                    return 0;

                // ReSharper disable once RedundantAssignment
                _ = int.TryParse(dataElement.Commands.First(x => x.StartsWith(command)).Split(' ')[token],
                    out var retVal);
                // This parse uses the current culture and integer style only, so a token such as
                // "10.5" fails and gives 0.
                return retVal;
            }
            catch (Exception)
            {
                // A missing command, a null element or an out-of-range token returns 0, which
                // callers cannot tell apart from a real 0.
                return 0;
            }
        }

        /// <summary>
        /// One logger instance is shared by all instances of the class.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        private readonly IBalanceInfo _balanceInfo;
        private readonly IModularBalance _balance;
        private readonly ITypeDataStore _typeDataStore;
        private readonly IModularBalanceModelDecomposer _decomposer;
        /// <summary>
        /// The value persists across calls, so a failed device read in a later call reuses the Tdnr
        /// from an earlier successful one.
        /// </summary>
        private Tdnr _bridgeTdnr;
    }
}
