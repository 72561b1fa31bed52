/*
 * Code-behind for the polarized sensor adjustment view; its constructor only loads the
 * XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.PolarizedSensorAdjustment
{
    public partial class PolarizedSensorAdjustmentActivityView : UserControl
    {
        public PolarizedSensorAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
