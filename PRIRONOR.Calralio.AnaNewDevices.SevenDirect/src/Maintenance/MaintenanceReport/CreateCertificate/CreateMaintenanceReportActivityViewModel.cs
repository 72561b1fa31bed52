/*
 * View model for the create-maintenance-report step that reuses the shared certificate view model
 * and only relabels the next-date field with the service date text. Its constructor takes the
 * concrete activity type, so it wraps no other certificate activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.CreateCertificate
{
    public class CreateMaintenanceReportActivityViewModel : SevenDirectCreateCertificateBaseActivityViewModel
    {
        #region public property overrides
        public override string NextTestingDateText
        {
            get { return AnaSevenText.NextServiceDate; }
        }
        #endregion
        #region constructor
        public CreateMaintenanceReportActivityViewModel(CreateMaintenanceReportActivity activity) : base(activity) {}
        #endregion
    }
}
