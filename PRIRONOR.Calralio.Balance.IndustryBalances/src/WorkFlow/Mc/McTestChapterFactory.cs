/*
 * Builds the MC test chapter for industry balances as a filtered list of workflow items. Each item
 * after the optional certificate comes from the base factory's GetWorkflowItem.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances.WorkFlow.Mc
{
    using PRIRONOR.Calralio.Balance.Test.Eccentricity.MC;
    using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.External;
    using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.ExternalCombined;
    using PRIRONOR.Calralio.Balance.Test.Sensitivity.MC;
    using PRIRONOR.Calralio.Balance.Workflow;
    using PRIRONOR.Calralio.Workflow;

    using WorkflowBase.Workflow;

    public class McTestChapterFactory : Balance.Workflow.McTestChapterFactory
    {
        public McTestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            : base(activityFactory, builtInWeights, core)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // Only the as-found chapter (QuickTest) starts with the certificate item.
            var chapter = new Chapter { IsFilteredList = true };
            if (testChapterType == TestChapterType.QuickTest)
            {
                chapter.AddItem(new CertificateWorkflowItem(chapter));
            }


            // The two external repeatability activities are added twice, first with the extra
            // argument true and then without it. A QuickTest chapter has eight items in all, and
            // any other type has seven.
            chapter.AddItem(GetWorkflowItem(typeof (ExternalRepeatabilityAbaTestActivity), chapter, true));
            chapter.AddItem(GetWorkflowItem(typeof (ExternalRepeatabilityCombinedTestActivity), chapter, true));

            chapter.AddItem(GetWorkflowItem(typeof (ExternalRepeatabilityAbaTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof (ExternalRepeatabilityCombinedTestActivity), chapter));
            // Eccentricity, differential linearity and sensitivity follow the repeatability items,
            // in that order.
            chapter.AddItem(GetWorkflowItem(typeof (McEccentricityTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(Test.Linearity.Differential.MC.McLinearityDifferentialTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof (McSensitivityTestActivity), chapter));

            return chapter;
        }
    }
}
