/*
 * Code-behind for the alibi memory activity screen; the constructor only loads the component via
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
	public partial class AlibiMemoryActivityView : ActivityView
	{
		public AlibiMemoryActivityView()
		{
			InitializeComponent();
		}
	}
}
