/*
 * Code-behind for the Terminal V2 test view; its constructor only loads the layout defined in XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.TerminalV2
{
    /// <summary>
    /// Interaction logic for TerminalV2TestActivityView.xaml
    /// </summary>
    public partial class TerminalV2TestActivityView : UserControl
    {
        public TerminalV2TestActivityView()
        {
            InitializeComponent();
        }
    }
}
