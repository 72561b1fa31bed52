/*
 * Empty subclass giving the linearity absolute test a distinct view type over
 * LinearityAbsoluteBaseTestActivityView.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Absolute
{
    public class LinearityAbsoluteTestActivityView : LinearityAbsoluteBaseTestActivityView
    {
        public LinearityAbsoluteTestActivityView()
        {
        }
    }
}
