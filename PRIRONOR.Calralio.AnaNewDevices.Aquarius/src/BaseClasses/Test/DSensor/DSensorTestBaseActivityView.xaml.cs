/*
 * Code-behind for the DSensor test view, a WPF UserControl that only loads its XAML.
 */
using System.Windows.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor
{
	public partial class DSensorTestBaseActivityView : UserControl
	{
     	public DSensorTestBaseActivityView()
		{
			this.InitializeComponent();
		}
	}
}
