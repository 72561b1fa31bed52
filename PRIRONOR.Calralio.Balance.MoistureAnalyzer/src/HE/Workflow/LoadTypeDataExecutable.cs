/*
 * HE type-data loading step: it has the same base as LoadDataExecutable but passes true as the
 * last argument and shows the type-data title as its name.
 */
using System;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.TypeData;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Workflow
{
    /// <summary>
    /// HE Balance Laden der Daten
    /// </summary>
    public class LoadTypeDataExecutable : global::PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData.LoadDataExecutable
    {
        public LoadTypeDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core)
            : base(activityFactory, recordService, core, true)
        {
        }

        /// <summary>
        /// The name comes from the shared resource text, not from the base implementation.
        /// </summary>
        public override string Name => PRIRONOR.Calralio.Balance.Properties.Text.TypeDataTitle;

        protected override Type TypeDataActivity => typeof(TypeDataActivity);
    }
}
