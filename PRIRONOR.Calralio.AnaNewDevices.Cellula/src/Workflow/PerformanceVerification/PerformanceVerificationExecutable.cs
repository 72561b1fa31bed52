/*
 * Builds the performance verification workflow executable in its constructor. The base class gets
 * the localized workflow name and the shared services. The constructor then creates the workflow,
 * a standard dashboard bound to this executable and a customer report file handler for the PV
 * report type. Finally it sets the user-right key for report creation, together with an error
 * instruction. Nothing else is defined here, so runtime behaviour comes from the base class and
 * these objects.
 */
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using PRIRONOR.Calralio.Workflow;
using ServiceInterface;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PreventiveMaintenance;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.ReportHelper;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdDashboard;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PerformanceVerification
{
    public class PerformanceVerificationExecutable : WorkflowBaseProReportExecutable
    {
        #region Constructor
        /// <summary>
        /// Constructor of the PerformanceVerification.
        /// </summary>
        /// <param name="core"></param>
        /// <param name="armService"></param>
        /// <param name="recordService"></param>
        /// <param name="activityFactory"></param>
        /// <param name="mediaManager"></param>
        public PerformanceVerificationExecutable(ICore core, IArmService armService,
            IRecordService recordService, IActivityFactory activityFactory,
            IMediaManager mediaManager)
            : base(CellulaText.PerformanceVerification, core, armService, recordService, activityFactory)
        {
            // Name comes from the base class, which is fully constructed at this point, so the
            // workflow gets the name as the base class exposes it.
            Workflow = new PerformanceVerificationWorkflow(Name, activityFactory, mediaManager);
            DashBoard = new StdWorkflowDashboardActivity(this);

            // The report type and its creator are handed over together, and both receive the same
            // core and ARM service that this executable received.
            CustomerReportFileHandler = new WorkflowProCustomerReportFileHandler(
                TypeOfReport.PV_REPORT,
                new PerformanceVerificationReportCreator(core, armService),
                core, armService);

            // The instruction combines the certificate-rights error text with the cancel prompt
            // and carries the error character.
            SetCreateReportUserRight("DRM/ApplicationSettings/Application/View1/ServiceDocument120",
                new Instruction(CellulaText.CertificateUserRightsError, CellulaText.ClickCancel, InstructionCharacter.Error));
        }
        #endregion
    }
}
