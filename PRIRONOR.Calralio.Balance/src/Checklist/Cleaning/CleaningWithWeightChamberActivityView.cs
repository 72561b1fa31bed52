namespace PRIRONOR.Calralio.Balance.Checklist.Cleaning
{
    /// <summary>
    /// Shows the weight chamber's cleaning checklist as <see cref="CleaningActivityView"/> shows the cleaning checklist.
    /// </summary>
    public class CleaningWithWeightChamberActivityView : CleaningActivityView
    {
    }
}
