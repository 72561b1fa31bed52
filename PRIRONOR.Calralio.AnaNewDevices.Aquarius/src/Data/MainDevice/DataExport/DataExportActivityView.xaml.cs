/*
 * Code-behind for the data export screen; it only loads its XAML layout.
 */
using PRIRONOR.Calralio.Style.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport
{
	public partial class DataExportActivityView : ActivityView
	{
		public DataExportActivityView()
		{
			InitializeComponent();
		}
	}
}
