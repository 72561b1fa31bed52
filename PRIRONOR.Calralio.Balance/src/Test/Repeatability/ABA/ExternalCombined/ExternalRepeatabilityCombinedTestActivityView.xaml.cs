/*
 * Empty subclass giving the combined external repeatability test its own view type over
 * ExternalRepeatabilityCombinedBaseTestActivityView.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.ExternalCombined
{
    public class ExternalRepeatabilityCombinedTestActivityView : ExternalRepeatabilityCombinedBaseTestActivityView
    {
        public ExternalRepeatabilityCombinedTestActivityView()
        {
        }
    }
}
