/*
 * Extends the shared final checklist step so that, before the base start logic runs, the balance
 * state is refreshed and its Tdnr is updated once, unless the core is online on a calibration
 * interrupt. A failed refresh is logged and does not stop the step. Once the base start has run, a
 * Base:Disconnect record is created.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.Checklist.FinalSteps;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.FinalSteps
{
    public class FinalStepsActivity : PRIRONOR.Calralio.Balance.Checklist.FinalSteps.FinalStepsActivity
    {
        private static readonly ILogger Logger = new Logger();

        private readonly AxMxUmxBalanceState _balanceState;
        private readonly ICore _core;

        public FinalStepsActivity(ICore core, IBalance balance, PRIRONOR.Calralio.Record.IRecordService recordService, IFinalStepsList stepsList, AxMxUmxBalanceState balanceState) :
            base(core, balance, recordService, stepsList)
        {
            _balanceState = balanceState;
            _core = core;
        }

        protected override async Task OnStartAsync(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                if (_core.CoreState != CoreState.OnlineOnCalibrationInterrupt)
                {
                    await _balanceState.UpdateState(cancellationToken);
                    // The Tdnr flag lives on the balance state object, so an update already made
                    // through that same object elsewhere is not repeated here.
                    if (!TdnrIsUpdated)
                    {
                        _balanceState.UpdateTdnr();
                        TdnrIsUpdated = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Updating content threw an exception", ex);
            }
            // Runs even when the refresh threw; if the base start itself throws, no Disconnect
            // record is created.
            await base.OnStartAsync(cancellationToken);
            _balanceState.CreateRecord("Base:Disconnect");
        }

        /// <summary>
        /// Reads and writes the flag on the balance state object, so it has no storage of its own
        /// in this class.
        /// </summary>
        private bool TdnrIsUpdated
        {
            get { return _balanceState.TdnrIsUpdated; }
            set { _balanceState.TdnrIsUpdated = value; }
        }
    }
}
