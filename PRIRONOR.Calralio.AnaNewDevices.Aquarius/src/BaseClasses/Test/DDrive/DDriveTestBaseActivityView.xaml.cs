/*
 * Code-behind for the DDrive test view, a WPF UserControl that only loads its XAML.
 */
using System.Windows.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DDrive
{
	public partial class DDriveTestBaseActivityView : UserControl
	{
     	public DDriveTestBaseActivityView()
		{
			this.InitializeComponent();
		}
	}
}
