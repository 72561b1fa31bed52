/*
 * WPF user control for the dark current step; its constructor only calls InitializeComponent to
 * load the XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.DarkCurrent
{
    public partial class DarkCurrentAdjustmentActivityView : UserControl
    {
        public DarkCurrentAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
