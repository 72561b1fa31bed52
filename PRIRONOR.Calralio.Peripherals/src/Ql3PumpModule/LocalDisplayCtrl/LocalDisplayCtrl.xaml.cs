/*
 * Code-behind that skips loading its XAML in the designer, so the control looks empty at design
 * time but is built normally at run time.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.LocalDisplayCtrl
{
    /// <summary>
    /// Interaction logic for LocalDisplayCtrl.xaml
    /// </summary>
    public partial class LocalDisplayCtrl : UserControl
    {
       
        public LocalDisplayCtrl()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            InitializeComponent();
        }
    }
}
