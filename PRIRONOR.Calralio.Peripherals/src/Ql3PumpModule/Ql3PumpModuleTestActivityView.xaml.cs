/*
 * Code-behind for the pump test view; its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    /// <summary>
    /// Interaction logic for Ql3PumpModuleTestActivityView.xaml
    /// </summary>
    public partial class Ql3PumpModuleTestActivityView : Style.Controls.ActivityView
    {
        public Ql3PumpModuleTestActivityView()
        {
            InitializeComponent();
        }

    }
}
