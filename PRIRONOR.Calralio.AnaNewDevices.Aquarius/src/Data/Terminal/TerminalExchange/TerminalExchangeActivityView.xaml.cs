/*
 * Code-behind for the terminal exchange view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Terminal.TerminalExchange
{
    public partial class TerminalExchangeActivityView : UserControl
    {
        public TerminalExchangeActivityView()
        {
            InitializeComponent();
        }
    }
}
