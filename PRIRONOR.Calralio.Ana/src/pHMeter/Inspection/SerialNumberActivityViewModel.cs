/*
 * Adapts the pH meter serial-number activity to its view by overriding only the instruction shown
 * to the user. When the device rejected the serial number (Error with ExecutionFailed), it shows
 * an invalid-serial-number warning; every other state and error falls back to the base view
 * model's instruction.
 */
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;

namespace PRIRONOR.Calralio.Ana.pHMeter.Inspection
{
    public class SerialNumberActivityViewModel : SerialNumberBaseActivityViewModel
    {
        #region Fields

        private readonly SerialNumberActivity _activity;

        #endregion

        #region Constructor

        public SerialNumberActivityViewModel(SerialNumberActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
            // A typed reference is kept alongside the base so the instruction override can read
            // State and ErrorState.
            _activity = activity;
        }

        #endregion

        public override Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case SerialNumberState.Error:
                        // Connection errors and any other error kinds fall through to the base
                        // instruction.
                        if (_activity.ErrorState == ErrorState.ExecutionFailed)
                        {
                            return new Instruction(Text.InvalidSerialNumber, Text.SerialNumberInstruction, InstructionCharacter.Warning);
                        }
                        else
                        {
                            return base.Instruction;
                        }

                    default:
                        return base.Instruction;
                }
            }
        }
    }
}
