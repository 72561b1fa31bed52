/*
 * Gives the base checklist view model the dSens visual-check activity together with the shared
 * module visual-check instruction, a fixed service-manual key and the work-instruction text it
 * displays.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.DSens
{
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

  public class DSensWorkflowVisualChecksActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
  {
    protected override string InstructionText => AquariusText.ModulesVisualChecksInstruction;

    /// <summary>
    /// Fixed key string, the same one used by the dDrive and dPump visual-check view models.
    /// </summary>
    protected override string ChecklistServiceManualNumber => "MaintenancePreparationInstruction";

    public override string ServiceManualText => AquariusText.PmWorkInstruction;

    /// <summary>
    /// Initializes a new instance of the <see cref="DSensWorkflowVisualChecksActivityViewModel" /> class.
    /// </summary>
    /// <param name="activity">The relevant activity.</param>
    /// <param name="mediaManager">The media manager.</param>
    public DSensWorkflowVisualChecksActivityViewModel(DSensWorkflowVisualChecksActivity activity, IMediaManager mediaManager) : base(activity, mediaManager) { }
  }
}
