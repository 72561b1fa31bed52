/*
 * Shows instructions for the internal user sensitivity adjustment view, falling back on
 * state-based text when the base supplies none.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity
{
	public class InternalUserSensitivityAdjustmentActivityViewModel : SensitivityAdjustmentActivityViewModelBase
	{
		public override Instruction Instruction
		{
			get
			{
				var instruction = base.Instruction;
				// A non-empty base instruction is shown as is. Otherwise SwitchingMode and
				// AdjustmentProceeding get their own texts, and every other state shows an empty
				// instruction.
				if (instruction.Text != string.Empty)
				{
					return instruction;
				}
				switch (Activity.State)
				{
					case SensitivityAdjustmentState.SwitchingMode:
						{
							return new Instruction(Text.SwitchingToUserModeInstruction);
						}
					case SensitivityAdjustmentState.AdjustmentProceeding:
						{
							return new Instruction(Text.AdjustmentProceeding);
						}
					default:
						{
							return new Instruction("");
						}
				}
			}
		}

		public InternalUserSensitivityAdjustmentActivityViewModel(InternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier)
			: base(activity, eventNotifier)
		{
		}
	}
}
