/*
 * Code-behind of the MinWeighTestActivityView markup; the constructor only builds the declared
 * controls through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public partial class MinWeighTestActivityView : ActivityView
    {
        public MinWeighTestActivityView()
        {
            InitializeComponent();
        }
    }
}
