/*
 * Code-behind for the simulated activity view; it only loads the layout defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Workflow
{
    /// <summary>
    /// Interaction logic for FakeActivityView.xaml
    /// </summary>
    public partial class FakeActivityView : ActivityView
    {
        public FakeActivityView()
        {
            InitializeComponent();
        }
    }
}
