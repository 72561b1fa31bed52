/*
 * Empty subclass, so the linearity differential test has its own view type while reusing
 * LinearityDifferentialBaseTestActivityView.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Differential
{
    public class LinearityDifferentialTestActivityView : LinearityDifferentialBaseTestActivityView
    {
        public LinearityDifferentialTestActivityView()
        {
        }
    }
}
