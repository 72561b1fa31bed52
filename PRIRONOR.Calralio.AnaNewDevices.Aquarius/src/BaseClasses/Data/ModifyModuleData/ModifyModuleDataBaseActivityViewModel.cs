using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData
{
  /// <summary>
  /// ViewModel for activity ModifyModuleData
  /// </summary>
  public abstract class ModifyModuleDataBaseActivityViewModel : ModifyMultipleDataActivityViewModel
  {
    private readonly ModifyModuleDataBaseActivity _activity;

    /// <summary>
    /// Gets the instruction
    /// </summary>
    public override Instruction Instruction
    {
      get
      {
        // A run with no connected modules shows its own message instead of the general download
        // failure message.
        if (this._activity.State == ModifyMultipleDataState.Error)
        {
          if (this._activity.NoModuleError)
          {
            return new Instruction(this.NoModuleInstruction, InstructionCharacter.ExclamationMark);
          }
          else
          {
            return base.Instruction;
          }
        }

        return base.Instruction;
      }
    }

    /// <summary>
    /// Gets the instruction to inform that no module connected
    /// </summary>
    protected abstract string NoModuleInstruction { get; }

    /// <summary>
    /// Creates a new instance of the <see cref="ModifyModuleDataBaseActivityViewModel"/> class.
    /// </summary>
    /// <param name="activity">Instance of activity</param>
    /// <param name="mediaManager">The media manager</param>
    /// <param name="eventNotifier">The event notifier</param>
    public ModifyModuleDataBaseActivityViewModel(ModifyModuleDataBaseActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
      : base(activity, mediaManager, eventNotifier)
    {
      // A second, typed reference is kept so that NoModuleError can be read, which the base
      // activity type does not have.
      this._activity = activity;
    }
  }
}
