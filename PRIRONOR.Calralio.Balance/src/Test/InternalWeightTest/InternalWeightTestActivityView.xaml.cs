/*
 * Empty subclass giving the internal weight test its own view type over
 * InternalWeightBaseTestActivityView.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest;

namespace PRIRONOR.Calralio.Balance.Test.InternalWeightTest
{
    public class InternalWeightTestActivityView : InternalWeightBaseTestActivityView
    {
        public InternalWeightTestActivityView()
        {
        }
    }
}
