/*
 * Binds the dPump visual-check activity to the base checklist view model and supplies the module
 * visual-check instruction, a fixed service-manual key and the work-instruction text.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.DPump
{
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

  public class DPumpWorkflowVisualChecksActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
  {
    protected override string InstructionText => AquariusText.ModulesVisualChecksInstruction;

    /// <summary>
    /// Fixed key string, shared with the dDrive and dSens visual-check view models.
    /// </summary>
    protected override string ChecklistServiceManualNumber => "MaintenancePreparationInstruction";

    public override string ServiceManualText => AquariusText.PmWorkInstruction;

    /// <Summary>Initializes a new instance of the DPumpWorkflowVisualChecksActivityViewModel class.</Summary>
    /// <param name="activity">The relevant activity.</param>
    /// <param name="mediaManager">The media manager.</param>
    public DPumpWorkflowVisualChecksActivityViewModel(DPumpWorkflowVisualChecksActivity activity, IMediaManager mediaManager) : base(activity, mediaManager) { }
  }
}
