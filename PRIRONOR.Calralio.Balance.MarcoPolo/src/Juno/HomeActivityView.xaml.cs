using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
	/// <summary>
	/// Interaction logic for HomeActivityView.xaml
	/// </summary>
	public partial class HomeActivityView : UserControl
	{
		/// <summary>
		/// The code-behind only loads the XAML and holds no logic.
		/// </summary>
		public HomeActivityView()
		{
			InitializeComponent();
		}
	}
}
