/*
 * Cleaning and inspection workflow that gives the base workflow XPR26PcDoorTestActivity as its
 * activity type argument, forwarding the other dependencies unchanged.
 */
using PRIRONOR.Calralio.Balance.Checklist;
using PRIRONOR.Calralio.Balance.DaVinci.XPR_Analytical_Pipette.DoorTest;

namespace PRIRONOR.Calralio.Balance.DaVinci.XPR_Analytical_Pipette
{
    public class CleaningAndInspectionWithDoorsWorkflow : CleaningAndInspectionWorkflow
    {
        public CleaningAndInspectionWithDoorsWorkflow(IActivityFactory activityFactory, IBalanceInfo balanceInfo,
            ICore core)
            : base(activityFactory, balanceInfo, core, typeof(XPR26PcDoorTestActivity))
        {
        }
    }
}
