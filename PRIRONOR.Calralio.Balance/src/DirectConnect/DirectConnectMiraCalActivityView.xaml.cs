namespace PRIRONOR.Calralio.Balance.DirectConnect {
	/// <summary>
	/// Interaction logic for DirectConnectMiraCalActivityView.xaml
	/// </summary>
	public partial class DirectConnectMiraCalActivityView : Style.Controls.ActivityView
	{
		/// <summary>
		/// Code-behind for the activity view; it adds nothing beyond loading the XAML.
		/// </summary>
		public DirectConnectMiraCalActivityView()
		{
			InitializeComponent();
		}
	}
}
