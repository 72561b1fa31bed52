/*
 * Loads cell data on a balance, and chooses when to run the check that decides whether the data is
 * modified. The choice depends on whether the balance reports an approved model. For a model that
 * is not approved, OnInitializeAsync runs the check before base initialization. For an approved
 * model, OnActivatedAsync runs it only after the balance mode is set. Activation switches the
 * balance on, reads the current cell id and sets State.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData
{
    public class LoadCellDataActivity : LoadCellDataBaseTigrisActivity
    {
        /// <summary>
        /// Set in OnInitializeAsync and read in OnActivatedAsync, so initialization has to finish
        /// before activation.
        /// </summary>
        private bool IsApproved;

        public LoadCellDataActivity(IArmService armService, ITextCommandManager textCommandManager,
            IBalance balance, IRecordService recordService,
            IBalanceModeManager balanceModeManager, IEventNotifier eventNotifier, ICore core, ISicsClient sicsClient)
            : base(armService, textCommandManager, balance, recordService, balanceModeManager, eventNotifier, core,
                sicsClient)
        {
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            IsApproved = await _balance.IsApprovedModel(cancellationToken);
            if (!IsApproved)
            {
                // A model that is not approved is checked at once, because activation skips the
                // check for such models.
                await OnInitializeDataModificationCheck(cancellationToken);
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // The state stays at BalancePrepare until the cell id has been read or an error
            // occurs.
            State = LoadCellDataState.BalancePrepare;
            try
            {
                // Any failure to switch the balance on is discarded, so activation goes on to the
                // mode and cell id steps.
                await _balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (Exception)
            {
            }

            try
            {
                if (IsApproved)
                {
                    // The single-range mode is set before the check, so on approved models the
                    // check queries the balance in that mode.
                    await TestAndSetCorrectBalanceMode(cancellationToken);
                    await OnInitializeDataModificationCheck(cancellationToken);
                }

                ActCellId = await _balance.GetCellIdAsync(cancellationToken);
                State = LoadCellDataState.Idle;
            }
            catch (Exception)
            {
                // Any failure in the mode, check or cell id steps leaves State at Error, and the
                // exception is rethrown to the caller.
                State = LoadCellDataState.Error;
                throw;
            }
        }
    }
}
