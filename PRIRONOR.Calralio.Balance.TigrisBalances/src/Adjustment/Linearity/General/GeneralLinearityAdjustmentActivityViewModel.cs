/*
 * Supplies the view model for the general linearity adjustment, passing the activity and notifier
 * to the base and changing only the instruction shown while the activity waits for the balance
 * mode.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;

using PRIRONOR.Calralio.Style.Controls;
using System.ComponentModel.DataAnnotations;
#pragma warning disable CS1591

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity.General
{
	public class GeneralLinearityAdjustmentActivityViewModel : LinearityBaseAdjustmentActivityViewModel
	{
		#region Constructors
		public GeneralLinearityAdjustmentActivityViewModel(
			GeneralLinearityAdjustmentActivity activity,
			IEventNotifier eventNotifier)
			: base(activity, eventNotifier)
		{ }

		#endregion

		#region public methods

		/// <summary>
		/// Only WaitForMode gets its own instruction text here, all other states use the base
		/// instruction.
		/// </summary>
		public override Instruction Instruction
		{
			get
			{
				switch (Activity.State)
				{
					// RunAsync sets WaitForMode while it brings the balance to standby, before
					// block 7 is read.
					case LinearityState.WaitForMode:
						// A new Instruction is built on every read of this property.
						return new Instruction(Text.AdjustmentProceeding);
					
					default:
						return base.Instruction;
				}
			}
		}

		#endregion
	}
}
