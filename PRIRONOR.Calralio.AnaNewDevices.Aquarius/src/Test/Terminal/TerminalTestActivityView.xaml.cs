/*
 * Code-behind for the terminal test view; the constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Terminal
{
    /// <summary>
    /// Interaktionslogik für TerminalTestActivityView.xaml
    /// </summary>
    public partial class TerminalTestActivityView : UserControl
    {
        public TerminalTestActivityView()
        {
            InitializeComponent();
        }
    }
}
