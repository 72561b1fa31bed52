/*
 * Empty subclass that reuses InternalWeightBaseTestActivityView for the internal weight test with
 * fallback.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest;

namespace PRIRONOR.Calralio.Balance.Test.InternalWeightTest
{
    public class InternalWeightTestWithFallbackActivityView : InternalWeightBaseTestActivityView
    {
        public InternalWeightTestWithFallbackActivityView()
        {
        }
    }
}
