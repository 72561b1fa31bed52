using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonForce.PistonForceAdjustment
{
    /// <summary>
    /// Activity view of the piston force adjustment workflow.
    /// </summary>
    public partial class PistonForceAdjustmentActivityView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PistonForceAdjustmentActivityView"/> class.
        /// </summary>
        public PistonForceAdjustmentActivityView()
        {
            // This call loads the XAML-defined content; any control lookups must come after it.
            InitializeComponent();
        }
    }
}
