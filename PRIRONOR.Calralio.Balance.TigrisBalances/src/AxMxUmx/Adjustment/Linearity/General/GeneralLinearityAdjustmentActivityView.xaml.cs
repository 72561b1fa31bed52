/*
 * Code-behind for the linearity adjustment activity view; the constructor only loads its
 * XAML-defined content through InitializeComponent, with no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General
{
    public partial class GeneralLinearityAdjustmentActivityView : ActivityView
    {
        public GeneralLinearityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
