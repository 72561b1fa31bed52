/*
 * Builds the cleaning and inspection checklist with a mandatory door test step, unless an
 * additional-info dictionary sets HasDoorKeys to false.
 */
using PRIRONOR.Calralio.Balance.Checklist.DoorTest;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    public class CleaningAndInspectionWithDoorsWorkflow : CleaningAndInspectionWorkflow
    {
        public CleaningAndInspectionWithDoorsWorkflow(IActivityFactory activityFactory, IBalanceInfo balanceInfo, ICore core)
            : base(activityFactory, balanceInfo, core, typeof(DoorTestActivity))
        {
        }
    }
}
