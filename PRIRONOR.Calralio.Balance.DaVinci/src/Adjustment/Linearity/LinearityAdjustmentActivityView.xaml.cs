/*
 * Code-behind for a WPF user control; its constructor only loads the control's XAML layout, and
 * the class is excluded from code coverage.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Linearity
{
    /// <summary>
    /// Interaktionslogik für LinearityAdjustmentActivityView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class LinearityAdjustmentActivityView : UserControl
    {
        public LinearityAdjustmentActivityView()
        {
            // Builds the elements declared in the XAML; without this call the control shows
            // nothing.
            InitializeComponent();
        }
    }
}
