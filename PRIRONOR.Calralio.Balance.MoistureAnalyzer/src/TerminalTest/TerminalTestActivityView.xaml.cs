/*
 * Code-behind for the terminal test view; it only loads the XAML-defined components.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TerminalTest
{
    public partial class TerminalTestActivityView
    {
        public TerminalTestActivityView()
        {
            InitializeComponent();
        }
    }
}
