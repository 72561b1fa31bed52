/*
 * Empty subclass reusing McLinearityDifferentialBaseTestActivityView for the plain multi cell
 * linearity differential test.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Differential.MC
{
    public class McLinearityDifferentialTestActivityView : McLinearityDifferentialBaseTestActivityView
    {
        public McLinearityDifferentialTestActivityView()
        {
        }
    }
}
