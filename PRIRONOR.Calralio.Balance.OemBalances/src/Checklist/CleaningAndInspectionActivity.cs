/*
 * An inspection activity that keeps all inspection behavior and the given step list, changing only
 * the displayed name to a localized cleaning-and-inspection title.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.Checklist
{
    using PRIRONOR.Calralio.Balance.Checklist.Inspection;
    using PRIRONOR.Calralio.Record;

    public class CleaningAndInspectionActivity : InspectionActivity
    {
        public override string Name => Properties.Text.CleaningAndInspectionTitle;

        public CleaningAndInspectionActivity(IRecordService recordService, IInspectionList stepsList)
            : base(recordService, stepsList)
        {
        }
    }
}
