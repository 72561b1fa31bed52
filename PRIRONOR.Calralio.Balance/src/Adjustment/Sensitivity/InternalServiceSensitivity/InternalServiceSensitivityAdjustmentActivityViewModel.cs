/*
 * View model for internal service sensitivity adjustment. It derives visibility flags and an
 * instruction fallback from the activity's state and its count of internal weights. When the
 * activity raises a State change, it re-raises notifications for the visibility flags, Result and
 * CanReset, so bindings that depend on the state refresh. The instruction keeps any text supplied
 * by the base and only fills in text for the mode switch and the proceeding states.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity
{
    public class InternalServiceSensitivityAdjustmentActivityViewModel : SensitivityAdjustmentActivityViewModelBase
    {
        /// <summary>
        /// The cast requires the activity to be an InternalServiceSensitivityAdjustmentActivity;
        /// the constructor only accepts that type.
        /// </summary>
        public int NumberOfInternalWeights => ((InternalServiceSensitivityAdjustmentActivity)Activity).NumberOfInternalWeights;

        /// <summary>
        /// True in the measurement, loading, unloading, push and finish states, and only when there
        /// is exactly one internal weight.
        /// </summary>
        public bool InternalWeightVisible => (Activity.State == SensitivityAdjustmentState.TakingMeasurement
                                              || Activity.State == SensitivityAdjustmentState.UnloadingInternalWeight
                                              || Activity.State == SensitivityAdjustmentState.LoadingInternalWeight
                                              || Activity.State == SensitivityAdjustmentState.PushInternalWeight
                                              || Activity.State == SensitivityAdjustmentState.ReadyToFinish)
                                             && NumberOfInternalWeights == 1;

        /// <summary>
        /// Same states as InternalWeightVisible but for exactly two weights, so the two flags are
        /// never true together. With any other weight count both stay false.
        /// </summary>
        public bool InternalWeightVisible2 => (Activity.State == SensitivityAdjustmentState.TakingMeasurement
                                               || Activity.State == SensitivityAdjustmentState.UnloadingInternalWeight
                                               || Activity.State == SensitivityAdjustmentState.LoadingInternalWeight
                                               || Activity.State == SensitivityAdjustmentState.PushInternalWeight
                                               || Activity.State == SensitivityAdjustmentState.ReadyToFinish)
                                              && NumberOfInternalWeights == 2;

        /// <summary>
        /// Cancelling is refused only in the Started state and allowed in every other state.
        /// </summary>
        public bool CanCancel()
        {
            return !(Activity.State == SensitivityAdjustmentState.Started);
        }

        public override Instruction Instruction
        {
            get
            {
                var baseInstruction = base.Instruction;
                if (baseInstruction.Text != string.Empty) // there is an instruction in the activity, don't overwrite it.
                {
                    return baseInstruction;
                }
                // Used only when the base text is empty. Every other state maps to an empty
                // instruction, never to null.
                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction);
                    case SensitivityAdjustmentState.AdjustmentProceeding:
                        return new Instruction(Text.AdjustmentProceeding);
                    default:
                        return new Instruction("");
                }
            }
        }

        public InternalServiceSensitivityAdjustmentActivityViewModel(InternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }

        /// <summary>
        /// Only State changes trigger the extra notifications. Result is raised by its string name
        /// because that property is defined outside this class.
        /// </summary>
        protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base._activity_PropertyChanged(sender, e);
            if (e.PropertyName == "State")
            {
                RaisePropertyChanged(nameof(InternalWeightVisible));
                RaisePropertyChanged(nameof(InternalWeightVisible2));
                RaisePropertyChanged("Result");
                RaisePropertyChanged(nameof(CanReset));
            }
        }

    }
}
