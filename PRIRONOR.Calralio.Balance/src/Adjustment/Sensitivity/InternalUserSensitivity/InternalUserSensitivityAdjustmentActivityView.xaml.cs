/*
 * Code-behind for the internal user sensitivity adjustment view; it only loads the view's markup
 * components.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using System.Windows;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity
{
	public partial class InternalUserSensitivityAdjustmentActivityView
	{
		public InternalUserSensitivityAdjustmentActivityView()
		{
			InitializeComponent();
		}
	}
}
