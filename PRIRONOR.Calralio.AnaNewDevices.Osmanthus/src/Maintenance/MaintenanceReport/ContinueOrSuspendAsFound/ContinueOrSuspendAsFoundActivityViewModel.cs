/*
 * View model for the as-found continue-or-suspend step; it requires
 * ContinueOrSuspendAsFoundActivity and adds nothing to the base view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.ContinueOrSuspend;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.ContinueOrSuspendAsFound
{
    public class ContinueOrSuspendAsFoundActivityViewModel : ContinueOrSuspendBaseActivityViewModel
    {
        public ContinueOrSuspendAsFoundActivityViewModel(ContinueOrSuspendAsFoundActivity activity) : base(activity)
        { }
    }
}
