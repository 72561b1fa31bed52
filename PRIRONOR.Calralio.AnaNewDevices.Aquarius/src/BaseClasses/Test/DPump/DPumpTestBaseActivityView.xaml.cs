/*
 * Code-behind for the DPump test view; unlike the other views here it derives from ActivityView,
 * and it only loads its XAML.
 */
using System.Windows.Controls;

using PRIRONOR.Calralio.Style.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DPump
{
	public partial class DPumpTestBaseActivityView : ActivityView
	{
     	public DPumpTestBaseActivityView()
		{
			this.InitializeComponent();
		}
	}
}
