using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData.Workflow
{
    /// <summary>
    /// Base activity view model for activies which use modify module data.
    /// </summary>
    public abstract class ModifyModuleDataWorkflowBaseActivityViewModel : ModifyModuleDataBaseActivityViewModel
    {
        /// <summary>
        /// Reference to activity.
        /// </summary>
        private readonly ModifyModuleDataWorkflowBaseActivity _activity;

        /// <summary>
        /// The selected module not connected instruction text
        /// </summary>
        protected abstract string SelectedModuleNotConnectedInstruction { get; }

        /// <summary>
        /// Instruction text to be displayed in various Modules panes based on session configuration.
        /// </summary>
        public override Instruction Instruction
        {
            // The not-connected message replaces the base instruction only in the Error state and
            // only when the module check caused that error; every other case falls back to the
            // base text.
            get
            {
                switch (_activity.State)
                {
                    case ModifyMultipleDataState.Error:
                        // Create module not found error panel, if module was not found error.
                        if (_activity.SelectedModuleNotConnectedError)
                        {
                            // The error instruction comes from the derived view model's text, so
                            // each module type can word the message its own way.
                            return new Instruction(SelectedModuleNotConnectedInstruction, InstructionCharacter.Error);
                        }
                        return base.Instruction;
                    default:
                        return base.Instruction;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyModuleDataWorkflowBaseActivityViewModel"/> class with the specified activity, medianager and event notifier.
        /// </summary>
        /// <param name="activity">Reference to read module data activity.</param>
        /// <param name="mediaManager">Handles playing sounds and videos.</param>
        /// <param name="eventNotifier">The event notifier.</param>
        protected ModifyModuleDataWorkflowBaseActivityViewModel(ModifyModuleDataWorkflowBaseActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity, mediaManager, eventNotifier)
        {
            // A typed reference is kept so the getter can read State and
            // SelectedModuleNotConnectedError without casting.
            _activity = activity;
        }
    }
}
