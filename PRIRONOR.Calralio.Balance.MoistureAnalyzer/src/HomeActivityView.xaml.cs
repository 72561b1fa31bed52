using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer;

/// <summary>
/// Interaction logic for HomeActivityView.xaml
/// </summary>
public partial class HomeActivityView : ActivityView
{
	public HomeActivityView()
	{
		// Loads the empty XAML layout; all content comes from the ActivityView base.
		InitializeComponent();
	}
}
