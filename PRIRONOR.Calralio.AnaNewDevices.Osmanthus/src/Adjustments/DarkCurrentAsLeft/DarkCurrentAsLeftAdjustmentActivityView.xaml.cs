/*
 * WPF user control for the dark current as-left step; its constructor only calls
 * InitializeComponent to load the XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.DarkCurrentAsLeft
{
    public partial class DarkCurrentAsLeftAdjustmentActivityView : UserControl
    {
        public DarkCurrentAsLeftAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
