/*
 * Adapts the external user sensitivity view model so that the LftDevice state turns the proceed
 * action into a plain finish. In that state proceeding is always allowed, is labelled Finish and
 * calls the activity's Finish instead of the base step. Reset is disabled there, and the
 * instruction shows a not-available text.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity
{
	public class ExternalUserSensitivityAdjustmentActivityViewModel : ExternalSensitivityAdjustmentActivityViewModelBase
	{
		public override bool CanProceed()
		{
			// LftDevice short-circuits the base check, so proceeding is possible there whatever
			// the base would say.
			return Activity.State == SensitivityAdjustmentState.LftDevice || base.CanProceed();
		}

		public override bool CanReset()
		{
			return base.CanReset() && Activity.State != SensitivityAdjustmentState.LftDevice;
		}

		public override string ProceedLabel
		{
			get
			{
				switch (Activity.State)
				{
					case SensitivityAdjustmentState.LftDevice:
						{
							return global::PRIRONOR.Calralio.Properties.Text.Finish;
						}
					default:
						{
							return base.ProceedLabel;
						}
				}
			}
		}

		public override Instruction Instruction
		{
			get
			{
				var instruction = base.Instruction;
				// A non-empty base instruction wins. Only when it is empty does the state pick the
				// SwitchingMode or LftDevice text, and any other state yields an empty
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
					case SensitivityAdjustmentState.LftDevice:
						{
							return new Instruction(Properties.Text.NotAvailableForLft);
						}
					default:
						{
							return new Instruction("");
						}
				}
			}
		}

		public ExternalUserSensitivityAdjustmentActivityViewModel(
			ExternalUserSensitivityAdjustmentActivity activity,
			IEventNotifier eventNotifier,
			IMediaManager mediaManager)
			: base(activity, eventNotifier, mediaManager)
		{
		}

		protected override void Proceed()
		{
			if (Activity.State == SensitivityAdjustmentState.LftDevice)
			{
				Activity.Finish();
			}
			else
			{
				base.Proceed();
			}
		}
	}
}
