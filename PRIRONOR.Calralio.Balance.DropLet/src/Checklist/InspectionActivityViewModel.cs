/*
 * Binds the droplet inspection activity to the shared inspection view model without changes.
 */
namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    public class InspectionActivityViewModel : Calralio.Balance.Checklist.Inspection.InspectionActivityViewModel
    {
        public InspectionActivityViewModel(InspectionActivity activity)
            : base(activity)
        {
        }
    }
}
