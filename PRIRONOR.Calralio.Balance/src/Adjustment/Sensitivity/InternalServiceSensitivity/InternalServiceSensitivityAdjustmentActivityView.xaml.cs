/*
 * Code-behind for a XAML view, whose constructor only builds the markup declared in the matching
 * XAML file.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity
{
    public partial class InternalServiceSensitivityAdjustmentActivityView
    {
        /// <summary>
        /// Shows the internal service sensitivity adjustment.
        /// </summary>
        public InternalServiceSensitivityAdjustmentActivityView()
        {
            // Creates the XAML-declared elements; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
