using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules
{
    /// <summary>
    /// The DefineModulesActivity for the D-Drive Adjustment
    /// </summary>
    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefineModulesActivity" /> class.
        /// </summary>
        /// <param name="systemOverview">The system overview.</param>
        /// <param name="core">The core.</param>
        /// <param name="recordService">The record service.</param>
        public DefineModulesActivity(IDDriveAdjustmentSystemOverview systemOverview, ICore core, IRecordService recordService)
            : base(systemOverview, core, recordService)
        {
        }
    }
}
