using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BarcodeReader
{
	/// <summary>
	/// Interaction logic for BarcodeReaderTestActivityView.xaml.
	/// </summary>
	public partial class BarcodeReaderTestActivityView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BarcodeReaderTestActivityView"/> class.
		/// </summary>
		public BarcodeReaderTestActivityView()
		{
			// The XAML defines no content, so this only builds the empty control shell that hosts
			// the step.
			InitializeComponent();
		}
	}
}
