/*
 * View model for the preparation step that hands the concrete preparation activity and the media
 * manager straight to the shared preparation view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.Preparation
{
    public class PreparationActivityViewModel: AnaNewDevicesPreparationBaseActivityViewModel
    {
        public PreparationActivityViewModel(PreparationActivity activity, IMediaManager mediaManager) : base(activity, mediaManager) { }
    }
}
