/*
 * Partial class behind the eccentricity test activity's XAML view; its constructor only loads the
 * markup through InitializeComponent and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test
{
    public partial class EccentricityBaseTestActivityView : PRIRONOR.Calralio.Style.Controls.ActivityView
    {
        public EccentricityBaseTestActivityView()
        {
            this.InitializeComponent();
        }
    }
}
