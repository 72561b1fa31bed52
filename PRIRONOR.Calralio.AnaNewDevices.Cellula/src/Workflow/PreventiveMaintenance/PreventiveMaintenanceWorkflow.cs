/*
 * Builds the preventive maintenance workflow entirely in its constructor. It sets the workflow
 * instruction, registers two media documents by title and number key, then adds seven chapters:
 * preparation, visual checks, cleaning, functional tests, service date, report creation and
 * closing steps. The executable creates this workflow, passing its own name, and the report
 * creator later looks up data recorded by some of these chapters.
 */
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.Cleaning;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.VisualChecks;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.Chapter;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.Preparation;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdDashboard;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PreventiveMaintenance
{
    /// <summary>
    /// The chapter order here sets the step order that technicians follow. Service date comes
    /// before report creation so the report can read the dates.
    /// </summary>
    public class PreventiveMaintenanceWorkflow : WorkflowBasePro
    {
        /// <summary>
        /// The base constructor runs first, so the chapters added below attach to a fully
        /// constructed workflow.
        /// </summary>
        public PreventiveMaintenanceWorkflow(string workflowName, IActivityFactory activityFactory, IMediaManager mediaManager)
            : base(workflowName, activityFactory, mediaManager)
        {

            _workflowInstruction = new Instruction(CellulaText.PreventiveMaintenanceWorkflowInstruction);

            // The true flag is passed to AddMediaInstruction for both documents.
            AddMediaInstruction(CellulaText.PreventiveMaintenanceWorkInstructionDocTitle, "PreventiveMaintenanceWorkInstructionNumber", true);
            AddMediaInstruction(CellulaText.ServiceManualDocTitle, "ServiceManualDocumentNumber", true);
            
            // Preparation is added first, so it is the opening step.
            AddChapter(new StdPreparationChapter(CellulaText.Preparation, activityFactory, this, CellulaText.Preparation));

            // The report summary finds this chapter, and the cleaning and functional tests
            // chapters, by an ID made of the chapter type and title. Changing either one here
            // stops the summary from matching it.
            AddChapter(new SingleActivityChapter(
                CellulaText.Visualchecks, activityFactory, this, typeof(VisualChecksActivity), 
                CellulaText.Visualchecks, true));

            //Common activities
            AddChapter(new SingleActivityChapter(
                CellulaText.CleaningCheckTitle, activityFactory, this, typeof(CleaningActivity),
                CellulaText.CleaningCheckTitle, true));

            // This chapter gets no separate title or flag argument, unlike the single-activity
            // chapters around it.
            AddChapter(new FunctionalTestsChapter(CellulaText.FunctionalTestsTitle, activityFactory, this));

            // Common activities 
            AddChapter(new SingleActivityChapter(
                CellulaText.ServiceDataTitle, activityFactory, this, typeof(ServiceDateActivity), 
                CellulaText.ServiceDataTitle));

            // Common activities
            AddChapter(new StdCreateReportChapter(CellulaText.ReportCreation, activityFactory, this, CellulaText.ReportCreation));

            // Closing steps come last, after the report has been created.
            AddChapter(new CellulaClosingStepChapter(
                WorkflowBaseText.ClosingSteps, activityFactory, this, WorkflowBaseText.ClosingSteps));
        }
    }
}
