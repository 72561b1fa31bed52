/*
 * Reads the current weight from the balance through the ISicsClient handed to the base class. Both
 * GetCurrentWeight overloads go to the base class's GetCurrentSiWeight, so callers always get the
 * SI reading.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer
{
    public class WeightProvider : Sics.Balance.WeightProvider
    {
        public WeightProvider(ISicsClient sicsClient)
            : base(sicsClient)
        {
        }

        /// <summary>
        /// Callers that give no timeout get a fixed value of 500.
        /// </summary>
        public override async Task<IWeightSample> GetCurrentWeight(System.Threading.CancellationToken cancellationToken)
        {
            return await GetCurrentSiWeight(cancellationToken, 500);
        }

        public override async Task<IWeightSample> GetCurrentWeight(System.Threading.CancellationToken cancellationToken, int timeout)
        {
            // The caller's timeout is passed through unchanged.
            return await GetCurrentSiWeight(cancellationToken, timeout);
        }
    }
}
