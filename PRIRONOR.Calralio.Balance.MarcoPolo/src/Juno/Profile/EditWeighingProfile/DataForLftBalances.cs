/*
 * Loads a type data element for the connected balance and reads typed values out of its command
 * strings. GetDataForLftBalances first initializes the type data store off the calling thread. It
 * then asks the balance for its Tdnr over the SICS client, finds the matching type data set by
 * that Tdnr and the model name, and returns one element chosen by a Tdnr part. UnitsFromFile turns
 * a unit bitset into Unit values, and the two XpEntry helpers pull one space-separated field from
 * the first command that starts with a given prefix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditWeighingProfile
{
    public class DataForLftBalances
    {
        private static readonly ILogger Logger = new Logger();
        private readonly IBalanceInfo _balanceInfo;
        private readonly ITypeDataStore _typeDataStore;
        /// <summary>
        /// Last Tdnr read from the balance, kept between calls, so a failed read in a later call
        /// leaves the earlier value in place.
        /// </summary>
        private Tdnr _bridgeTdnr;
        private readonly I14Reader _i14Reader;
        private readonly ISicsClient _sicsClient;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sicsClient"></param>
        /// <param name="typeDataStore"></param>
        /// <param name="balanceInfo"></param>
        /// <param name="i14Reader"></param>
        public DataForLftBalances(ISicsClient sicsClient,ITypeDataStore typeDataStore, IBalanceInfo balanceInfo, I14Reader i14Reader)
        {
            if(typeDataStore == null)
                throw new ArgumentNullException(nameof(typeDataStore));
            if(balanceInfo == null)
                throw new ArgumentNullException(nameof(balanceInfo));

            _typeDataStore = typeDataStore;
            _balanceInfo = balanceInfo;
            _i14Reader = i14Reader;
            _sicsClient = sicsClient;
        }

        /// <summary>
        /// Loads the data from the output.txt from the designated type.
        /// </summary>
        /// <param name="typeDataElementType"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<TypeDataElement> GetDataForLftBalances(TypeDataElementType typeDataElementType, CancellationToken cancellationToken)
        {
            try
            {
                // Initialize runs on a pool thread so the caller is not blocked; the token can
                // stop the task from starting but is not passed into Initialize.
                await Task.Run(() =>
                {
                    _typeDataStore.Initialize();
                }, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Cancellation gives null rather than an exception, so callers must handle a null
                // element.
                return null;
            }
            catch (Exception exception)
            {
                Logger.Error("Balance data loading failed.", exception);
                throw;
            }

            var bridgeModelDesignation = _balanceInfo.ModelName;

            try
            {
                // A connector failure or cancellation here is swallowed, and the search below goes
                // ahead with whatever _bridgeTdnr already held.
                _bridgeTdnr = await _i14Reader.GetBalanceTdnrAsync(_sicsClient, cancellationToken);
            }
            catch (ConnectorException)
            {
                // ignored
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            var typeDataSet = _typeDataStore.SearchTypeDataSet(_bridgeTdnr, bridgeModelDesignation);

            // PackcodeCW elements are keyed by the set's fourth Tdnr part (index 3); every other
            // type uses the fifth (index 4).
            if (typeDataElementType == TypeDataElementType.PackcodeCW)
            {
                return _typeDataStore.GetTypeDataElement(typeDataElementType, typeDataSet.Tdnr.Parts[3]);
            }
            return _typeDataStore.GetTypeDataElement(typeDataElementType, typeDataSet.Tdnr.Parts[4]);
        }

        
        /// <summary>
        /// Parses the RangeData.Units hex value to a list of a usefull Unit enumeration
        /// </summary>
        /// <param name="bitset"></param>
        /// <returns></returns>
        public IEnumerable<Unit> UnitsFromFile(uint bitset)
        {
            List<Unit> list = new List<Unit>();
            // Bits are tested from 0 to 31, so units come out in ascending bit order; 0x11 sets
            // bits 0 and 4 and yields Mg then Kg.
            for(int i=0; i<32;i++)
            {
                if(((bitset >> i) & 0x1) == 0x1)
                {
                    switch(i)
                    {
                        case 0: list.Add(Unit.Mg); break;
                        case 1: list.Add(Unit.Ct); break;
                        case 2: list.Add(Unit.Dwt); break;
                        case 3: list.Add(Unit.Gr); break;
                        case 4: list.Add(Unit.Kg); break;
                        case 5: list.Add(Unit.Lb); break;
                        case 6: list.Add(Unit.Grn); break;
                        case 7: list.Add(Unit.Troz); break;
                        case 8: list.Add(Unit.Tlh); break;
                        case 9: list.Add(Unit.Tls); break;
                        case 10:list.Add(Unit.Ozav); break;
                        case 11:list.Add(Unit.Ozt); break;
                        case 12:list.Add(Unit.Track); break;
                        case 13:list.Add(Unit.Drams); break;
                        case 14:list.Add(Unit.Baht); break;
                        case 15:list.Add(Unit.Tael); break;
                        case 16:list.Add(Unit.Momme); break;
                        case 17:list.Add(Unit.Dalton); break;
                        case 18:list.Add(Unit.Mesghal); break;
                        case 19:list.Add(Unit.Lot); break;
                        case 20:list.Add(Unit.Mp); break;
                        case 25:list.Add(Unit.G); break;
                        case 26:list.Add(Unit.Mol); break;
                        case 27:list.Add(Unit.Mslug); break;
                        case 28:list.Add(Unit.Slug); break;
                        case 29:list.Add(Unit.Ton); break;
                        case 30:list.Add(Unit.User); break;
                        case 31:list.Add(Unit.Null); break;
                        // Bits 21 to 24 map to no unit, so a bitset with any of them set throws
                        // instead of returning a partial list.
                        default: throw new ArgumentOutOfRangeException();
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Token is 1-based over the space-split command, so token 1 is the command word itself;
        /// for the entry "ABC 10 20" and token 2, index 1 gives 10.
        /// </summary>
        public Weight GetWeightDataFromXpEntry(TypeDataElement dataElement, string command, int token)
        {
            try
            {
                --token;    // value
                if (token < 0)
                {
                    return PRIRONOR.Calralio.Balance.Weighing.Weight.Zero;
                }
                decimal val;
                // Parses with invariant culture, so the decimal separator is '.'; text that does
                // not parse leaves val at 0, and a missing command or a too-large token throws and
                // is caught below, all giving a zero weight.
                decimal.TryParse(dataElement.Commands.First(x => x.StartsWith(command)).Split(' ')[token], NumberStyles.Any, CultureInfo.InvariantCulture, out val);
                return new Weight(val);
            }
            catch (Exception)
            {
                return PRIRONOR.Calralio.Balance.Weighing.Weight.Zero;
            }
        }
        /// <summary>
        /// Same lookup as GetWeightDataFromXpEntry but parsed as int with the current culture; any
        /// failure gives 0.
        /// </summary>
        public int GetIntDataFromXpEntry(TypeDataElement dataElement, string command, int token)
        {
            try
            {
                --token;    // value
                if (token < 0)
                {
                    return 0;
                }
                int val;
                int.TryParse(dataElement.Commands.First(x => x.StartsWith(command)).Split(' ')[token], out val);
                return val;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
