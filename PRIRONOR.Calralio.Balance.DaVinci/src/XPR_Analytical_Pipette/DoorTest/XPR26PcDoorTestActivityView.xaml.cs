/*
 * Code-behind for the single-door test screen that only loads its XAML layout; the logic sits in
 * the view model.
 */
using System.Windows;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.XPR_Analytical_Pipette.DoorTest
{
    /// <summary>
    /// Interaction logic for XPR26PcDoorTestActivityView.xaml
    /// </summary>
    public partial class XPR26PcDoorTestActivityView : ActivityView
    {
        public XPR26PcDoorTestActivityView()
        {
            InitializeComponent();
        }
    }
}
