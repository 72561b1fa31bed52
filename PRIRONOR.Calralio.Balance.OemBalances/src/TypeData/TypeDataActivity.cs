/*
 * Prepares type-data selection for OEM balances. It looks up the connected model in the type-data
 * store and reads the balance's current TDNR. It then lists the model's type-data sets for HwID
 * with one entry per TDNR. The activity moves from INITIALIZING to EMPTY only after the balance
 * has been read. Failures are translated into exceptions the caller can show to the user.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.OemBalances.TypeData
{
    public class TypeDataActivity : TypeDataBaseActivity
    {
        public TypeDataActivity(
                IBalanceInfo balanceInfo,
                IBalance balance,
                IBalanceModeManager balanceModeManager,
                IBalanceModelDecomposer decomposer,
                ITypeDataStore typeDataStore,
                ITypeDataBaseLoader typeDataLoader,
                IEventNotifier eventNotifier,
                IRecordService recordService)
            : base(balanceInfo, balance, balanceModeManager, decomposer, typeDataStore, typeDataLoader, eventNotifier, recordService)
        {
            State = TypeDataActivityState.INITIALIZING;
        }

        protected override async Task InitializeTDNRsAsync(CancellationToken cancellationToken)
        {
            Model = BalanceInfo.ModelName;
            try
            {
                // A failed lookup is only logged, so the TDNR is still read and the set list is
                // simply skipped.
                MainModel = TypeDataStore.SearchModel(Model);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            try
            {
                MainTdnr = await (this.Balance as ICompactBalance).GetTdnrAsync(cancellationToken);

                if (MainModel != null)
                {
                    // Keeps the first set for each TDNR; for sets with TDNRs A, A, B the result is
                    // A (the first one), B.
                    MainTypeDataSets = MainModel.TypeDataSetsByHwId(HwID).GroupBy(o => o.Tdnr).Select(group => group.First()).ToArray();
                }
                State = TypeDataActivityState.EMPTY;
            }
            catch (Connector.ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (OperationCanceledException)
            {
                // Cancellation ends quietly and leaves State at INITIALIZING.
                return;
            }
            catch (Exception ex)
            {
                // Other failures are reported with the busy-instrument instruction text, and the
                // original is kept as the inner exception.
                throw new Exception(Properties.Text.InstrumentBusyInstruction, ex);
            }

        }
    }
}
