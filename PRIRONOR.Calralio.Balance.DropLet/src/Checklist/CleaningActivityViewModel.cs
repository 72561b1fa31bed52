/*
 * Binds the droplet cleaning activity to the shared cleaning view model without changes.
 */
namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    public class CleaningActivityViewModel : Calralio.Balance.Checklist.Cleaning.CleaningActivityViewModel
    {
        public CleaningActivityViewModel(CleaningActivity activity)
            : base(activity)
        {
        }
    }
}
