/*
 * Gives the weighing-chamber cleaning activity the cleaning view model's instruction logic, and
 * accepts only that activity type.
 */
namespace PRIRONOR.Calralio.Balance.Checklist.Cleaning
{
    public class CleaningWithWeightChamberActivityViewModel : CleaningActivityViewModel
    {
        public CleaningWithWeightChamberActivityViewModel(CleaningWithWeightChamberActivity activity) : base(activity)
        {
        }
    }
}
