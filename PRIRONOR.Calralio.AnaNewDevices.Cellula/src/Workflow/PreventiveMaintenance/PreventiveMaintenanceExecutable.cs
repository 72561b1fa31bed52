/*
 * Builds the preventive maintenance workflow executable in its constructor. The base class
 * receives the localized workflow name and the shared services. The constructor then creates the
 * workflow, a dashboard bound to this executable and a customer report file handler. It also sets
 * the user-right key for report creation with an error instruction. It matches the performance
 * verification executable except for the workflow class, report type, report creator and right
 * key.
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

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PreventiveMaintenance
{
    /// <summary>
    /// The executable for the Preventive Maintenance workflow.
    /// </summary>
    public class PreventiveMaintenanceExecutable : WorkflowBaseProReportExecutable
    {
        #region Constructor
        /// <summary>
        /// Constructor of the Maintenance Executable.
        /// </summary>
        /// <param name="core"></param>
        /// <param name="armService"></param>
        /// <param name="recordService"></param>
        /// <param name="activityFactory"></param>
        /// <param name="mediaManager"></param>
        public PreventiveMaintenanceExecutable(ICore core, IArmService armService,
            IRecordService recordService, IActivityFactory activityFactory,
            IMediaManager mediaManager)
            : base(CellulaText.PreventiveMaintenance, core, armService, recordService, activityFactory)
        {
            // Name is read from the base class after the base constructor has run, so the workflow
            // sees the name as the base class exposes it.
            Workflow = new PreventiveMaintenanceWorkflow(Name, activityFactory, mediaManager);
            DashBoard = new StdWorkflowDashboardActivity(this);

            // PreventiveMaintenanceReportCreator.Initialize accepts only CYTODIRECT_MAINTENANCE;
            // for any other type it logs an error and returns null. Changing this value without
            // changing the creator therefore leaves the handler without an initialized report.
            CustomerReportFileHandler = new WorkflowProCustomerReportFileHandler(
                TypeOfReport.CYTODIRECT_MAINTENANCE, // should be same as customerReportCreator TypeOfReport
                new PreventiveMaintenanceReportCreator(core, armService),
                core, armService);

            // This right key differs from the performance verification key only in its trailing
            // number.
            SetCreateReportUserRight("DRM/ApplicationSettings/Application/View1/ServiceDocument119",
                new Instruction(CellulaText.CertificateUserRightsError, CellulaText.ClickCancel, InstructionCharacter.Error));
        }
        #endregion
    }
}
