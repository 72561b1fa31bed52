using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.TypeData
{
    /// <summary>
    /// TypeData activity for X_Precision balances.
    /// </summary>
    public class TypeDataActivity : TypeDataBaseActivity
    {
        private readonly ICore _core;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDataActivity"/> class.
        /// </summary>
        /// <param name="balanceInfo">The instance of <see cref="IBalanceInfo"/>.</param>
        /// <param name="balance">The instance of <see cref="IBalance"/>.</param>
        /// <param name="balanceModeManager">The balance mode manager.</param>
        /// <param name="decomposer">The balance model decomposer.</param>
        /// <param name="typeDataStore">The type data provider.</param>
        /// <param name="typeDataLoader">The type data loader.</param>
        /// <param name="eventNotifier">The event notifier.</param>
        /// <param name="recordService">The record service.</param>
        /// <param name="core">The core implementation.</param>
        public TypeDataActivity(
            IBalanceInfo balanceInfo,
            IBalance balance, 
            IBalanceModeManager balanceModeManager,
            IBalanceModelDecomposer decomposer,
            ITypeDataStore typeDataStore,
            ITypeDataBaseLoader typeDataLoader,
            IEventNotifier eventNotifier,
            IRecordService recordService,
            ICore core)
            : base(balanceInfo, balance, balanceModeManager, decomposer, typeDataStore, typeDataLoader, eventNotifier, recordService)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            _core = core;
        }

        /// <summary>
        /// Initialize Balance Model, Hardware ID, Tdnr, TDNRs.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The task.</returns>
        protected override async Task InitializeTDNRsAsync(CancellationToken cancellationToken)
        {
            MainModel = TypeDataStore.SearchModel(BalanceInfo.ModelName);
            // This lookup runs outside the try, so a failure in it is not wrapped into the busy
            // message.
            try
            {
                // The bridge TDNR is read for modular balances and the plain TDNR for compact
                // ones; the cast throws when the balance does not implement the matching
                // interface.
                MainTdnr = IsModularBalance
                    ? await ((IModularBalance)Balance).GetBridgeTdnrAsync(cancellationToken)
                    : await ((ICompactBalance)Balance).GetTdnrAsync(cancellationToken);

                HwID = await Balance.GetHardwareIdentification(cancellationToken);

                // With no known model, MainTypeDataSets keeps its previous value.
                if (MainModel != null)
                {
                    // Only the first data set for each TDNR is kept, so the list shows each TDNR
                    // once, in the order the sets come from the model.
                    MainTypeDataSets = MainModel
                        .TypeDataSetsByHwId(HwID)
                        .GroupBy(o => o.Tdnr)
                        .Select(group => group.First())
                        .ToArray();
                }
            }
            catch (ConnectorException)
            {
                // A connector failure is mapped to a request to reconnect. Every other failure,
                // cancellation included, is wrapped in the instrument busy message.
                throw new ConnectionRequiredException();
            }
            catch (Exception e)
            {
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }
        }

        /// <summary>
        /// Switch of balance mode to service mode.
        /// </summary>
        /// <param name="cancellationToken">The cancellatuion token.</param>
        /// <returns>Task.</returns>
        protected override async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            // Any outcome other than Completed is shown as cancelled, so a failed mode switch
            // looks the same as a user cancel.
            await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(
                _core,
                BalanceMode.ServiceMode,
                state => State = state == BalanceModeManagerState.Completed
                    ? TypeDataActivityState.Completed
                    : TypeDataActivityState.Canceled,
                       cancellationToken);
        }
    }
}
