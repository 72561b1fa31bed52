/*
 * WPF user control for the baseline as-left step; its constructor only calls InitializeComponent
 * to load the XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.BaselineAsLeft
{
    public partial class BaseLineAsLeftAdjustmentActivityView : UserControl
    {
        public BaseLineAsLeftAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
