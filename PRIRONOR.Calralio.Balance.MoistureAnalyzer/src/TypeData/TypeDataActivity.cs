/*
 * Fills the moisture-analyzer type data activity with model and TDNR data. It resolves the bridge
 * and terminal models from the balance model name, reads both TDNRs from the instrument, then
 * keeps one type data set per TDNR for each model. A model lookup that fails is logged and leaves
 * that model unset, so its set array comes out null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TypeData
{
    public class TypeDataActivity : TypeDataBaseActivity
    {
        public TypeDataActivity(IBalanceInfo balanceInfo, IBalance balance, IBalanceModeManager balanceModeManager, IBalanceModelDecomposer decomposer, ITypeDataStore typeDataStore, ITypeDataBaseLoader typeDataLoader, IEventNotifier eventNotifier, PRIRONOR.Calralio.Record.IRecordService recordService)
            : base(balanceInfo, balance, balanceModeManager, decomposer, typeDataStore, typeDataLoader, eventNotifier, recordService)
        {
        }

        protected override async Task InitializeTDNRsAsync(CancellationToken cancellationToken)
        {
            Model = BalanceInfo.ModelName;
            try
            {
                // The modular cast is inside the try, so a failed cast or search is logged rather
                // than thrown.
                MainModel = TypeDataStore.SearchModel(((IModularBalanceModelDecomposer)Decomposer).GetBridgeModelByBalanceModel(Model));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            // This cast sits outside any try, so a failure here reaches the caller.
            string termName = ((IModularBalanceModelDecomposer)Decomposer).GetTerminalModelByBalanceModel(Model);
            try
            {
                TerminalModel = TypeDataStore.SearchModel(termName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            try
            {
                // Connector errors become ConnectionRequiredException, cancellation returns
                // quietly with whatever was already assigned, and any other error is logged and
                // rethrown with the busy-instruction text.
                MainTdnr = await ((IModularBalance)Balance).GetBridgeTdnrAsync(cancellationToken);

                // Query terminal platform Tdnr.
                try
                {
                    TerminalTdnr = await ((IModularBalance)Balance).GetTerminalTdnrAsync(cancellationToken);
                }
                catch (ArgumentNullException)
                {
                    // An ArgumentNullException from this query is taken to mean there is no
                    // terminal TDNR.
                    TerminalTdnr = null;
                }
                             
                // GroupBy plus First keeps the first set for each TDNR in source order; for
                // example, TDNRs A, A, B give two entries. Only the bridge sets are filtered by
                // HwID.
                MainTypeDataSets = MainModel?.TypeDataSetsByHwId(HwID).GroupBy(o => o.Tdnr).Select(group => group.First()).ToArray() ?? null;
                TerminalTypeDataSets = TerminalModel?.AllTypeDataSets.GroupBy(o => o.Tdnr).Select(group => group.First()).ToArray() ?? null;
            }
            catch (ConnectorException ex)
            {
                throw new ConnectionRequiredException();
            }
            catch (OperationCanceledException ex)
            {
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }
        }
    }
}
