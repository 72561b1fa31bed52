/*
 * Adapts the load-model-type step for this device: it hides the reset button, supplies its own
 * instruction text, and turns two specific load errors into dedicated error instructions. Every
 * other state gets the base view model's instruction. It also listens to the single string
 * property, so the proceed command re-checks whether it may run each time that value changes.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModelType;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ModelType
{
    public class LoadModelTypeActivityViewModel : LoadModelTypeBaseActivityViewModel
    {
        /// <summary>
        /// Kept as the concrete activity type so that State and ErrorDetails can be read when the
        /// instruction is built.
        /// </summary>
        private readonly LoadModelTypeActivity _activity;

        public override bool HasResetButton => false;

        protected override string InstructionText => AquariusText.SelectModelTypeInstruction;

        public override Instruction Instruction
        {
            get
            {
                // Only the Error state paired with one of two known error details gets a custom
                // message. An error with any other detail, and every non-error state, fall through
                // to the base instruction.
                if (_activity.State == ModifyDataState.Error)
                {
                    if (_activity.ErrorDetails == LoadModelTypeErrorDetails.DeviceNotInDsm)
                    {
                        return new Instruction(AquariusText.DeviceDoesNotExistInDsm, InstructionCharacter.Error);
                    }

                    if (_activity.ErrorDetails == LoadModelTypeErrorDetails.DeviceDoesNotMatchDsmEntry)
                    {
                        return new Instruction(AquariusText.DeviceDoesNotMatchDsmEntry,
                            InstructionCharacter.Error);
                    }

                    return base.Instruction;
                }

                return base.Instruction;
            }
        }

        public LoadModelTypeActivityViewModel(LoadModelTypeActivity activity) : base(activity)
        {
            _activity = activity;
            // Subscribing in the constructor ties the proceed command's enabled state to every
            // change of the entered string, starting with the first edit.
            this.SingleStringProperty.PropertyChanged +=
                this.SingleStringProperty_PropertyChanged;
        }

        private void SingleStringProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.ProceedCommand.RaiseCanExecuteChanged();
        }
    }
}
