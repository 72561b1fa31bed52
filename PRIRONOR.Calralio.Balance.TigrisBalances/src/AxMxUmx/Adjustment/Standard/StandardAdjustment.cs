/*
 * Specializes the shared standard adjustment for this balance family. It marks the state as
 * adjustment proceeding and then delegates the whole execution to the base class.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Standard
{
    public class StandardAdjustment : Calralio.Balance.TigrisBalances.Adjustment.Standard.StandardAdjustment
    {
        public StandardAdjustment(ISicsClient sicsClient) : base(sicsClient)
        {

        }

        public override async Task Execute(CancellationToken cancellationToken)
        {
            // Assigned before the await so the state is visible for the whole base run.
            State = StandardAdjustmentState.AdjustmentProceeding;
            await base.Execute(cancellationToken);
        }
    }
}
