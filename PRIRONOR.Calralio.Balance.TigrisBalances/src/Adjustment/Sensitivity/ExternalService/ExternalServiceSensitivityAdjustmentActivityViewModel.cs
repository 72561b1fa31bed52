/*
 * Chooses the instruction text for the external-weight service adjustment. Any non-empty
 * instruction from the base class wins. Otherwise the service-mode text appears only in
 * SwitchedToServiceMode, and every other state gets an empty instruction.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.ExternalService
{
	public class ExternalServiceSensitivityAdjustmentActivityViewModel : ExternalSensitivityAdjustmentActivityViewModelBase
	{
		public override Instruction Instruction
		{
			get
			{
				var retVal = base.Instruction;
				if (retVal.Text != string.Empty)
				{
					return retVal;
				}

				// Example: the base text is empty and the state is SwitchedToServiceMode, so the
				// result is SwitchingToServiceModeInstruction.
				switch (Activity.State)
				{
					case SensitivityAdjustmentState.SwitchedToServiceMode:
						return new Instruction(Properties.Text.SwitchingToServiceModeInstruction);
					default:
						{
							return new Instruction("");
						}
				}
			}
		}

		public ExternalServiceSensitivityAdjustmentActivityViewModel(ExternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
			: base(activity, eventNotifier, mediaManager)
		{

		}
	}
}
