/*
 * Loads type data for a modular balance. It derives the bridge model from the balance model name
 * and looks that model up in the type data store. It then reads the bridge TDNR from the balance
 * and picks the stored type data sets for the current hardware ID, keeping one set per TDNR.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.TypeData
{
    public class TypeDataActivity : TypeDataBaseActivity
    {
        #region Constructors

        public TypeDataActivity(IBalanceInfo balanceInfo, IBalance balance, IBalanceModeManager balanceModeManager, IBalanceModelDecomposer decomposer, ITypeDataStore typeDataStore, ITypeDataBaseLoader typeDataLoader, IEventNotifier eventNotifier, IRecordService recordService)
            : base(balanceInfo, balance, balanceModeManager, decomposer, typeDataStore, typeDataLoader, eventNotifier, recordService)
        {
        }

        #endregion Constructors

        #region Methods

        protected override async Task InitializeTDNRsAsync(CancellationToken cancellationToken)
        {
            try
            {
                // A failed lookup is only logged, so MainModel and Model may stay unset while the
                // TDNR read below still runs.
                MainModel = TypeDataStore.SearchModel(((IModularBalanceModelDecomposer)Decomposer).GetBridgeModelByBalanceModel(BalanceInfo.ModelName));
                Model = BalanceInfo.ModelName;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }

            try
            {
                var tdnr = await ((IModularBalance)Balance).GetBridgeTdnrAsync(cancellationToken);
                MainTdnr = tdnr;
                // When MainModel is null the sets become null. For duplicate TDNRs the first set
                // in store order wins, so sets with TDNRs A, A, B give two entries.
                MainTypeDataSets = MainModel?.TypeDataSetsByHwId(HwID)
                    .GroupBy(o => o.Tdnr)
                    .Select(group => group.First()).ToArray();
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                throw new Exception(Text.InstrumentBusyInstruction, exception);
            }
        }

        #endregion Methods
    }
}
