/*
 * Code-behind for the pressure display view; it only loads the XAML layout and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.PressureDisplay
{
    /// <summary>
    ///     Interaction logic for PressureDisplayView.xaml
    /// </summary>
    public partial class PressureDisplayView : UserControl
    {
        public PressureDisplayView()
        {
            InitializeComponent();
        }
    }
}
