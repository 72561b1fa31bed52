/*
 * Resolves the type data models, TDNRs and type data sets for a balance and, when one is present,
 * its terminal. OnInitializeAsync stores the balance's answer about a terminal in HasTerminal, and
 * InitializeTDNRsAsync reads that flag to decide whether terminal data is loaded at all. Failed
 * model lookups are only logged and leave the model unset, while failures reading TDNRs are
 * rethrown as a connection or instrument-busy error. SwitchBalanceMode puts the balance into
 * calibration mode and mirrors its progress in State.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.TypeData
{
    public class TypeDataActivity : TypeDataBaseActivity
    {
        public bool HasTerminal { get; set; }
        private readonly ICore _core;

        public TypeDataActivity(IBalanceInfo balanceInfo, IBalance balance, IBalanceModeManager balanceModeManager,
            IBalanceModelDecomposer decomposer, ITypeDataStore typeDataStore, ITypeDataBaseLoader typeDataLoader,
            IEventNotifier eventNotifier, IRecordService recordService, ICore core)
            : base(balanceInfo, balance, balanceModeManager, decomposer, typeDataStore, typeDataLoader, eventNotifier,
                recordService)
        {
            // Rejects a missing core early, since SwitchBalanceMode needs it.
            if (core == null)
                throw new ArgumentNullException("core");

            _core = core;
        }


        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            HasTerminal = await ((Balance)Balance).HasTerminal(cancellationToken);
        }

        protected override async Task InitializeTDNRsAsync(CancellationToken cancellationToken)
        {
            Model = BalanceInfo.ModelName;

            try
            {
                // A failed lookup is logged and MainModel stays as it was, so the sets built below
                // may end up null.
                MainModel = TypeDataStore.SearchModel(((ModelDecomposer)Decomposer).GetBridgeModelByBalanceModel(Model));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            if (HasTerminal)
            {
                var terminalModelName = ((ModelDecomposer)Decomposer).GetTerminalModelByBalanceModel(Model);
                // When the decomposer maps this model to an empty terminal name, the designation
                // is read from the balance instead.
                if (terminalModelName == string.Empty)
                {
                    terminalModelName = await ((Balance)Balance).GetTerminalModelDesignationAsync(cancellationToken);
                }
                try
                {
                    TerminalModel = TypeDataStore.SearchModel(terminalModelName);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }


            try
            {
                var bridgeTdnr = await ((Balance)Balance).GetBridgeTdnrAsync(cancellationToken);
                MainTdnr = bridgeTdnr;

                // Keeps the first set for each TDNR, in source order: sets A1, A2, B for this
                // hardware ID become A1, B. A null MainModel makes the whole result null.
                MainTypeDataSets = MainModel?.TypeDataSetsByHwId(HwID)
                    .GroupBy(o => o.Tdnr)
                    .Select(group => group.First()).ToArray();

                if (HasTerminal)
                {
                    var terminalTdnr = await ((Balance)Balance).GetTerminalTdnrAsync(cancellationToken);
                    TerminalTdnr = terminalTdnr;

                    // Unlike the main sets, terminal sets are not filtered by hardware ID.
                    TerminalTypeDataSets = TerminalModel?.AllTypeDataSets
                        .GroupBy(o => o.Tdnr)
                        .Select(group => group.First()).ToArray();
                }
            }
            catch (ConnectorException)
            {
                // Connector failures become ConnectionRequiredException; this throw is not caught
                // by the general handler below.
                throw new ConnectionRequiredException();
            }
            catch (Exception ex)
            {
                // Any other failure is rethrown with the instrument-busy text, keeping the
                // original as the inner exception.
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }
        }

        protected override async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(_core, BalanceMode.Calibration, state =>
            {
                // Every state other than Switching is reported as SwitchingFinished.
                State = state == BalanceModeManagerState.Switching
                    ? TypeDataActivityState.Switching
                    : TypeDataActivityState.SwitchingFinished;
            }, cancellationToken);
        }

    }
}
