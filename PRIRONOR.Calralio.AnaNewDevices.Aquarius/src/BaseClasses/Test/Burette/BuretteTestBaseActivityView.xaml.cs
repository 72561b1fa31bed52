/*
 * Code-behind for the burette test view, a WPF UserControl that only loads its XAML markup.
 */
using System.Windows.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette
{
	public partial class BuretteTestBaseActivityView : UserControl
	{
     	public BuretteTestBaseActivityView()
		{
			this.InitializeComponent();
		}
	}
}
