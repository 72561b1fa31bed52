namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist
{
  /// <inheritdoc />
  public abstract class ModuleChecklistBaseActivityViewModel : MultipleChecklist.MultipleChecklistBaseActivityViewModel
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="activity">Module checklist activity for which to create view model.</param>
    /// <param name="mediaManager">Media manager.</param>
    public ModuleChecklistBaseActivityViewModel(ModuleChecklistBaseActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
    {
    }
  }
}
