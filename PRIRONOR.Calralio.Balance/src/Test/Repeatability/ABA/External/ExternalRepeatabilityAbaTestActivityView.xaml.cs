/*
 * Empty subclass that reuses ExternalRepeatabilityAbaBaseTestActivityView for the external
 * repeatability ABA test.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.External
{
    public class ExternalRepeatabilityAbaTestActivityView : ExternalRepeatabilityAbaBaseTestActivityView
    {
        public ExternalRepeatabilityAbaTestActivityView()
        {
        }
    }
}
