/*
 * Supplies the standard test chapter factory by forwarding its dependencies to the base factory;
 * all chapter-building behaviour is inherited unchanged.
 */
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Workflow
{
    public class TestChapterFactory : TigrisTestChapterFactory, ITestChapterFactory
    {
        public TestChapterFactory(IActivityFactory activityFactory,
                                  IBuiltInWeights builtInWeights,
                                  ICore core)
            : base(activityFactory, builtInWeights, core)
        {
        }
    }
}
