using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TypeData
{
    /// <summary>
    /// Implements the RecordAccess to type balance handling.
    /// </summary>
    public class TypeDataActivity : TypeDataBaseActivity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="balanceInfo">Defines what kind of balance the block handles.</param>
        /// <param name="balance">Defines what balance the block handles. Filled by settings.</param>
        /// <param name="balanceModeManager">Defines the actual mode of the balance. Filled by settings.</param>
        /// <param name="decomposer">Defines how the information from DSM should be decomposed.</param>
        /// <param name="typeDataStore">Defines where to save the read information.</param>
        /// <param name="typeDataLoader">Actual loader handling the communication with balance etc.</param>
        /// <param name="eventNotifier">Notifing events with the activity, as loading, failed loading, none.</param>
        /// <param name="recordService">Recordservice is used to access the latest record.</param>
        public TypeDataActivity(
            IBalanceInfo balanceInfo,
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IBalanceModelDecomposer decomposer,
            ITypeDataStore typeDataStore,
            ITypeDataBaseLoader typeDataLoader,
            IEventNotifier eventNotifier,
            IRecordService recordService)
            : base(
                  balanceInfo,
                  balance,
                  balanceModeManager,
                  decomposer,
                  typeDataStore,
                  typeDataLoader,
                  eventNotifier,
                  recordService)
        {
        }
    }
}
