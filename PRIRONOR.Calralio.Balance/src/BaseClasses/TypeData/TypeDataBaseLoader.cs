/*
 * Sends one type data set to a device through the Sics client and reports progress along the way.
 * Load fetches five elements from the store, one for each of the five Tdnr parts, and counts all
 * their commands as the total. It sends those commands element by element, then sends two status
 * commands chosen by the set's key, and last the end step. ProgressPercent reads the counters that
 * Load and LoadTypeDataElement update, so overlapping Load calls on one instance would mix their
 * counts.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData {
    public class TypeDataBaseLoader : ObservableObject, ITypeDataBaseLoader {
        protected static readonly ILogger Logger = new Logger();

        private readonly ISicsClient _sicsClient;
        private readonly ITypeDataStore _typeDataStore;

        private int _elementsTotal;
        private int _elementsProcessed;

        /// <summary>
        /// The percentage is an integer and is truncated: 37 of 150 commands gives 3700 / 150 = 24.
        /// A total of zero or less returns 0 instead of dividing by zero.
        /// </summary>
        public int ProgressPercent {
            get {
                if ( 0 >= _elementsTotal )
                    return 0;
                return _elementsProcessed * 100 / _elementsTotal;
            }
        }

        protected ISicsClient SicsClient => _sicsClient;

        protected int ElementsProcessed {
            get { return _elementsProcessed; }
            // Raises the change for ProgressPercent, not ElementsProcessed, and only when the
            // value actually changes.
            set {
                if ( value != _elementsProcessed ) {
                    _elementsProcessed = value;
                    RaisePropertyChanged( "ProgressPercent" );
                }
            }
        }

        public TypeDataBaseLoader( ISicsClient sicsClient, ITypeDataStore typeDataStore ) {
            if ( null == sicsClient ) throw new ArgumentNullException( "sicsClient" );
            if ( null == typeDataStore ) throw new ArgumentNullException( "typeDataStore" );

            _sicsClient = sicsClient;
            _typeDataStore = typeDataStore;
        }

        public virtual async Task Load( TypeDataSet typeDataSet, CancellationToken cancellationToken ) {
            if ( null == typeDataSet ) throw new ArgumentNullException( "typeDataSet" );
            // The counters are reset through their fields, so no change notification fires here.
            _elementsTotal = 0;
            _elementsProcessed = 0;
            // Parts is read at indexes 0 to 4, so the Tdnr needs at least five parts, and each
            // index is paired with a fixed element type.
            var hwElement = _typeDataStore.GetTypeDataElement( TypeDataElementType.HW, typeDataSet.Tdnr.Parts[0] );
            var zlElement = _typeDataStore.GetTypeDataElement( TypeDataElementType.ZL, typeDataSet.Tdnr.Parts[1] );
            var qlElement = _typeDataStore.GetTypeDataElement( TypeDataElementType.QL, typeDataSet.Tdnr.Parts[2] );
            var stElement = _typeDataStore.GetTypeDataElement( TypeDataElementType.ST, typeDataSet.Tdnr.Parts[3] );
            var kdElement = _typeDataStore.GetTypeDataElement( TypeDataElementType.KD, typeDataSet.Tdnr.Parts[4] );
            // The total is fixed before any command is sent, so the percentage keeps a stable
            // denominator.
            _elementsTotal += hwElement.Commands.Count();
            _elementsTotal += zlElement.Commands.Count();
            _elementsTotal += qlElement.Commands.Count();
            _elementsTotal += stElement.Commands.Count();
            _elementsTotal += kdElement.Commands.Count();
            await LoadTypeDataElement( hwElement );
            await LoadTypeDataElement( zlElement );
            await LoadTypeDataElement( qlElement );
            await LoadTypeDataElement( stElement );
            await LoadTypeDataElement( kdElement );

            // The key picks which pair of status commands carries the designation and then the
            // Tdnr string. Any other key throws only after every element command has already been
            // sent.
            switch (typeDataSet.Key) {
                case TypeDataSetKey.TB :
                case TypeDataSetKey.TD:
                    await new StatusCommand(_sicsClient, "XP0301")
                        .AddArgument(typeDataSet.BalanceModel.Designation)
                        .ExecuteAsync(cancellationToken);

                    await new StatusCommand(_sicsClient, "XP0303")
                        .AddArgument(typeDataSet.Tdnr.ToString())
                        .ExecuteAsync(cancellationToken);
                    break;
                case TypeDataSetKey.TT:
                    await new StatusCommand(_sicsClient,"XA1001")
                        .AddArgument(typeDataSet.BalanceModel.Designation)
                        .ExecuteAsync(cancellationToken);

                    await new StatusCommand(_sicsClient, "XA1003")
                        .AddArgument(typeDataSet.Tdnr.ToString())
                        .ExecuteAsync(cancellationToken);
                    break;
                default:
                    throw new NotImplementedException();
            }
            
            await LoadEndSteps(cancellationToken);
            // Set through the property so listeners see progress drop back to 0.
            ElementsProcessed = 0;
        }

        /// <summary>
        /// Sends a final status command with a 20 second timeout. A ConnectorException from it is
        /// swallowed, so Load still completes.
        /// </summary>
        protected virtual async Task LoadEndSteps(CancellationToken cancellationToken) {
            try {
                await new StatusCommand(_sicsClient,"XA0002","I4") {
                    TimeoutMs = 20 * 1000
                }.ExecuteAsync(cancellationToken);
            } catch ( ConnectorException ) {
            }
        }

        /// <summary>
        /// Commands ignore the caller's token, so cancellation reaches only the status commands.
        /// The counter rises only on success. Syntax and parsing errors are logged and skipped, so
        /// progress can end below 100, while any other exception propagates out of Load.
        /// </summary>
        protected virtual async Task LoadTypeDataElement( TypeDataElement typeDataElement ) {
            foreach ( var command in typeDataElement.Commands ) {
                try {
                    await new TextCommand( _sicsClient, command ).ExecuteAsync(CancellationToken.None);
                    ElementsProcessed++;
                } catch (SyntaxErrorException exception) {
                    Logger.Error(command + " SyntaxErrorException ", exception);
                } catch (ResponseParsingException exception){
                    Logger.Error(command + " ResponseParsingException ", exception);
                }
            }
        }
    }
}
