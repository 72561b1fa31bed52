/*
 * Exposes the built-in-weight adjustment to its view: which weight image to show, whether cancel
 * is allowed, and the instruction text. InternalWeightVisible and InternalWeightVisible2 use the
 * same five user-interaction states and differ only in requiring one or two built-in weights. With
 * any other count, neither is true. These properties are computed, so _activity_PropertyChanged
 * raises notifications for them and for Result whenever the activity's State changes.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.InternalService
{
	public class InternalServiceSensitivityAdjustmentActivityViewModel : SensitivityAdjustmentActivityViewModelBase
	{
		public int NumberOfInternalWeights => ((InternalServiceSensitivityAdjustmentActivity)Activity).NumberOfInternalWeights;

		public bool InternalWeightVisible
		{
			// Example: in UserPerformingCalibration with 2 built-in weights this is false and
			// InternalWeightVisible2 is true; with 0 weights both are false.
			get { return (Activity.State == SensitivityAdjustmentState.UserPerformingCalibration || Activity.State == SensitivityAdjustmentState.UserConfirmingCalibrationStart || Activity.State == SensitivityAdjustmentState.UserPerformingLaserAlignment || Activity.State == SensitivityAdjustmentState.UserConfirmingPerformingCalibration || Activity.State == SensitivityAdjustmentState.UserConfirmingAlignmentComplete) && NumberOfInternalWeights == 1; }
		}

		public bool InternalWeightVisible2
		{
			get { return (Activity.State == SensitivityAdjustmentState.UserPerformingCalibration || Activity.State == SensitivityAdjustmentState.UserConfirmingCalibrationStart || Activity.State == SensitivityAdjustmentState.UserPerformingLaserAlignment || Activity.State == SensitivityAdjustmentState.UserConfirmingPerformingCalibration || Activity.State == SensitivityAdjustmentState.UserConfirmingAlignmentComplete) && NumberOfInternalWeights == 2; }
		}

		public bool CanCancel()
		{
			// Cancel is allowed in every state except Completed.
			return Activity.State != SensitivityAdjustmentState.Completed;
		}

		public override Instruction Instruction
		{
			get
			{
				// A non-empty base instruction wins. Otherwise SwitchedToServiceMode and
				// AdjustmentProceeding get their own texts, and all other states get an empty
				// instruction.
				var retVal = base.Instruction;
				if (retVal.Text != string.Empty)
				{
					return retVal;
				}

				switch (Activity.State)
				{
					case SensitivityAdjustmentState.SwitchedToServiceMode:
						return new Instruction(Properties.Text.SwitchingToServiceModeInstruction);
					case SensitivityAdjustmentState.AdjustmentProceeding:
						return new Instruction(Properties.Text.AdjustmentProceeding);
					default:
						{
							return new Instruction("");
						}
				}
			}
		}

		public InternalServiceSensitivityAdjustmentActivityViewModel(InternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier)
			: base(activity, eventNotifier)
		{

		}

		protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base._activity_PropertyChanged(sender, e);

			// The property names are compared as literal strings. Renaming State, the visibility
			// properties or Result means updating these strings, or the view stops refreshing.
			if (e.PropertyName == "State")
			{
				RaisePropertyChanged("InternalWeightVisible");
				RaisePropertyChanged("InternalWeightVisible2");
				RaisePropertyChanged("Result");
			}
		}
	}
}
