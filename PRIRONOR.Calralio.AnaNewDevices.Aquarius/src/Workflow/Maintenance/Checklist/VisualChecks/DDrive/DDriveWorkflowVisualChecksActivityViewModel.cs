/*
 * Supplies the base checklist view model with the dDrive visual-check activity and the texts it
 * shows: the shared module visual-check instruction, a fixed service-manual key and the
 * work-instruction text.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.DDrive
{
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

  public class DDriveWorkflowVisualChecksActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
  {
    protected override string InstructionText => AquariusText.ModulesVisualChecksInstruction;

    /// <summary>
    /// Fixed key string, identical in the dPump and dSens visual-check view models.
    /// </summary>
    protected override string ChecklistServiceManualNumber => "MaintenancePreparationInstruction";

    public override string ServiceManualText => AquariusText.PmWorkInstruction;

    /// <Summary>Initializes a new instance of the DDriveWorkflowVisualChecksActivityViewModel class.</Summary>
    /// <param name="activity">The relevant activity.</param>
    /// <param name="mediaManager">The media manager.</param>
    public DDriveWorkflowVisualChecksActivityViewModel(DDriveWorkflowVisualChecksActivity activity, IMediaManager mediaManager) : base(activity, mediaManager) { }
  }
}
