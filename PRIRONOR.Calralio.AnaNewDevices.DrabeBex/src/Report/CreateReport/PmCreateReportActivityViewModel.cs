/*
 * View model for the variant activity. It adds nothing of its own, and its constructor accepts
 * only a PmCreateReportActivity.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport
{
    public class PmCreateReportActivityViewModel : CreateReportActivityViewModel
    {
        public PmCreateReportActivityViewModel(PmCreateReportActivity activity)
            : base(activity)
        { }
    }
}
