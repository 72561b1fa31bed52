/*
 * Extends the base serial number activity view model and changes only the instruction shown while
 * the activity is in service mode; construction and every other behaviour come from the base
 * class.
 */
#region Using Directives

using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using PRIRONOR.Calralio.Style.Controls;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Inspection
{
    public class SerialNumberActivityViewModel : SerialNumberBaseActivityViewModel
    {
        /// <summary>
        /// Both arguments go straight to the base constructor, and this class keeps no state of its
        /// own.
        /// </summary>
        public SerialNumberActivityViewModel(SerialNumberActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }

        #region Instruction

        /// <summary>
        /// Overrides only the InServiceMode text. Every other state uses the base instruction.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (Activity.State)
                {
                    case SerialNumberState.InServiceMode:
                        // Builds a new Instruction on each read rather than caching one.
                        return new Instruction(Calralio.Balance.Properties.Text.SwitchingToUserModeInstruction);
                    default:
                        return base.Instruction;
                }
            }
        }

        #endregion
    }
}
