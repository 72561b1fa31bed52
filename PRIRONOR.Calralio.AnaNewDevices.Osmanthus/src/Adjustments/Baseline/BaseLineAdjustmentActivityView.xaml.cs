/*
 * WPF user control whose constructor only calls InitializeComponent, which builds the element tree
 * declared in its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.Baseline
{
    public partial class BaseLineAdjustmentActivityView : UserControl
    {
        public BaseLineAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
