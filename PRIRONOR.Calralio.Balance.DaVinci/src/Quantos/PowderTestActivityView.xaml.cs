/*
 * Code-behind of the PowderTestActivityView markup; the constructor only builds the declared
 * controls through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public partial class PowderTestActivityView : ActivityView
    {
        public PowderTestActivityView()
        {
            InitializeComponent();
        }
    }
}
