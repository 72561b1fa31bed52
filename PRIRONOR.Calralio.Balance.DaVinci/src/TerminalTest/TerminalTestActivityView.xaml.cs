/*
 * Code-behind for the terminal test screen that only loads its XAML layout; behaviour lives in
 * TerminalTestActivityViewModel.
 */
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.TerminalTest
{
    /// <summary>
    /// Interaction logic for TerminalTestActivityView.xaml
    /// </summary>
    public partial class TerminalTestActivityView : ActivityView
    {
        public TerminalTestActivityView()
        {
            InitializeComponent();
        }
    }
}
