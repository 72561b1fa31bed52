/*
 * Specializes the base firmware update view model for an updater that reports an error state.
 * While the updater is in ProceedUpdateMode, a boot monitor failure turns the instruction into a
 * warning, and proceeding stays blocked as long as no such error is present. Once the updater
 * reaches ProceedUpdaterFinished, the proceed button reads Next. Every other state falls back to
 * the base view model.
 */
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex.FirmwareUpdate
{
    public class FirmwareUpdateActivityViewModel : Balance.BaseClasses.FirmwareUpdate.FirmwareUpdateBaseActivityViewModel
    {
        private readonly FirmwareUpdateActivity _activity;

        public override Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case FirmwareUpdaterState.ProceedUpdateMode:
                        // Only the boot monitor failure changes the character to a warning; the
                        // text still comes from the activity's instruction.
                        if (_activity.ErrorState == FirmwareUpdaterError.SetBootMonitorFailed)
                        {
                            return new Instruction(_activity.Instruction, InstructionCharacter.Warning);
                        }
                        return base.Instruction;
                    default:
                        return base.Instruction;   
                }
            }
        }
        public override string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case FirmwareUpdaterState.ProceedUpdaterFinished:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                    default:
                        return base.ProceedLabel;
                }
            }
        }

        public FirmwareUpdateActivityViewModel(FirmwareUpdateActivity activity,
                                               IEventNotifier eventNotifier,
                                               IMediaManager mediaManager) 
            : base(activity, eventNotifier, mediaManager)
        {
            _activity = activity;
        }

        protected override bool CanProceed()
        {
            // With no error in ProceedUpdateMode the connection attempt is still running, so the
            // user cannot proceed; only after SetBootMonitorFailed does the base rule decide.
            if (_activity.State == FirmwareUpdaterState.ProceedUpdateMode && _activity.ErrorState == FirmwareUpdaterError.NoError)
            {
                return false;
            }

            return base.CanProceed();
        }
    }
}
