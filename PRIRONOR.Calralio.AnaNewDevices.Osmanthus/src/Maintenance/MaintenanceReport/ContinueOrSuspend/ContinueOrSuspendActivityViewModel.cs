/*
 * View model for the continue-or-suspend step; it accepts only ContinueOrSuspendActivity and
 * leaves all behaviour to the base view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.ContinueOrSuspend;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.ContinueOrSuspend
{
    public class ContinueOrSuspendActivityViewModel : ContinueOrSuspendBaseActivityViewModel
    {
        public ContinueOrSuspendActivityViewModel(ContinueOrSuspendActivity activity) : base(activity)
        { }
    }
}
