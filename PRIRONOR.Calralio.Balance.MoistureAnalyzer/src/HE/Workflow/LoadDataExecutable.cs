/*
 * HE variant of the load-data step: it passes false as the last base-constructor argument and
 * supplies the HE TypeDataActivity type.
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
    public class LoadDataExecutable : global::PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData.LoadDataExecutable
    {
        public LoadDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core)
            : base(activityFactory, recordService, core, false)
        {
        }

        /// <summary>
        /// The base class works with this type as its type-data activity.
        /// </summary>
        protected override Type TypeDataActivity => typeof(TypeDataActivity);
    }
}
