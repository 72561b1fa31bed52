namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.LoadMinWeigh
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using global::PRIRONOR.Calralio.Balance.Properties;
    using global::PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh;
    using global::PRIRONOR.Calralio.Record;

    /// <summary>
    /// Puts the balance into quick-weighing mode before the shared step logic runs.
    /// </summary>
    public class LoadMinWeighActivity : 
        global::PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh.LoadMinWeighActivity
    {
        public LoadMinWeighActivity(
            IModularBalance balance,
            ICore core,
            ISelectableReadabilityList readabilityList,
            IRecordService recordService,
            IBalanceModeManager balanceModeManager) 
            : base(balance, core, readabilityList, recordService, balanceModeManager)
        {
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Timeout gets its own state; every other mode failure maps to the generic error
                // state.
                await BalanceModeManager.EnsureModeAsync(
                    Core,
                    BalanceMode.QuickWeighing,
                    state => State = (BalanceModeManagerState.Timeout == state)
                        ? LoadMinWeighState.QuickWeighingModeSetTimeout
                        : LoadMinWeighState.QuickWeighingModeSetError,
                    cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Cancellation passes through unwrapped so it is not shown as an instrument-busy
                // message.
                throw;
            }
            catch (Exception exception)
            {
                // Note that it is important in this case that the exception gets delegated up to the application's 
                // exception handler and hence triggers the appropriate exception popups, since this (unlike other activity 
                // exception handlers) is not going to prevent the user from getting back to a user-usable state on next 
                // transition.
                throw new Exception(Text.InstrumentBusyInstruction, exception);
            }

            // Reached only when the mode call returns without throwing; this overwrites any state
            // the callback set.
            State = LoadMinWeighState.InInitState;
            await base.OnActivatedAsync(cancellationToken);
        }
    }
}
