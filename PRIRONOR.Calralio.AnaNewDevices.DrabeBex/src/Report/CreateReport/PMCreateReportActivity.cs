/*
 * Variant of the report activity that turns off ShowServiceDates, so the next service date it
 * writes comes from the device rather than from the user's settings. Everything else is inherited
 * unchanged.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport
{
    using PRIRONOR.Calralio.CustomerReportFunctions;
    using jalraRio;

    public class PmCreateReportActivity : CreateReportActivity
    {
        public override bool ShowServiceDates => false;

        public PmCreateReportActivity(
            ICustomerReportFileHandler customerReportFileHandler,
            CreateReportSettings createReportSettings,
            IDrabeBexCommunication drabeBexCommunication)
            : base(customerReportFileHandler, createReportSettings, drabeBexCommunication) { }
    }
}
