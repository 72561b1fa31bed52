/*
 * Code-behind for the adjustment activity view; the constructor only builds the layout that the
 * XAML defines.
 */
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Standard
{
    /// <summary>
    /// Interaction logic for StandardAdjustmentActivityView.xaml
    /// </summary>
    public partial class StandardAdjustmentActivityView : ActivityView
    {
#pragma warning disable IDE0003 // Remove qualification
        public StandardAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
