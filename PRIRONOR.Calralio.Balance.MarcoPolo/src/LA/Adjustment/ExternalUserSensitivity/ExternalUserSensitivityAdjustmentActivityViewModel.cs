/*
 * Changes the instruction shown during the LA external sensitivity adjustment: while the
 * instrument is blocked waiting for LOP mode, it tells the user that a mode switch is awaited.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LA.Adjustment.ExternalUserSensitivity
{
	public class ExternalUserSensitivityAdjustmentActivityViewModel : MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivityViewModel
	{
		public ExternalUserSensitivityAdjustmentActivityViewModel(ExternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
			: base(activity, eventNotifier, mediaManager)
		{
		}

		public override Style.Controls.Instruction Instruction
		{
			get
			{
				// The state is read on each get, and every other state falls back to the base
				// instruction.
				switch (Activity.State)
				{
					case BaseClasses.Sensitivity.Adjustment.SensitivityAdjustmentState.InstrumentBlockedWaitingForLOPMode:
						return new Style.Controls.Instruction(Calralio.Balance.Properties.Text.AwaitingModeSwitchInstruction);

					default:
						return base.Instruction;
				}
			}
		}
	}
}
