/*
 * Builds the mass comparator test chapter with McTestChapterFactory, marks one test activity as
 * failed, and checks which adjustment items CreateAdjustmentChapter derives from the test items.
 * The factory is built once per test instance, with an activity factory over RecordSpy, built-in
 * weights reported as present, and an ICore with no configured answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// The mass comparator workflow: its test chapter and the adjustments a failed test calls for.
    /// </summary>
    public class WorkflowTests
    {
        private readonly McTestChapterFactory _factory = new McTestChapterFactory(new FakeActivityFactory(new RecordSpy()),
            Fake<IBuiltInWeights>.Create(new Dictionary<string, Func<object[], object>> { ["get_HasBuiltInWeights"] = a => true }),
            Fake<ICore>.Create(new Dictionary<string, Func<object[], object>>()));

        [Fact]
        public void FailedLinearityTestChainsLinearityStandardAndBothInternalSensitivityAdjustments()
        {
            var tests = _factory.CreateTestChapter(TestChapterType.InitialFullTest);
            // Single throws if no item, or more than one item, has this name. The cast expects the
            // activity to come from FakeActivityFactory, and Fail marks it before the adjustment
            // chapter is built.
            var linearity = tests.Items.OfType<ActivityWorkflowItem>().Single(i => i.Name == "McLinearityDifferentialTestActivity");
            ((FakeActivity)linearity.CreateActivity()).Fail();

            var adjustments = _factory.CreateAdjustmentChapter(tests.Items.ToList());

            Assert.Equal(9, tests.Items.Count());
            Assert.IsType<CertificateWorkflowItem>(tests.Items.First());
            // A failed linearity test leads to exactly these four adjustments, in this order.
            Assert.Equal(new[] { "LinearityAdjustmentActivity", "StandardAdjustmentActivity", "InternalServiceSensitivityAdjustmentActivity",
                "InternalUserSensitivityAdjustmentActivity" }, adjustments.Items.Select(i => i.Name));
        }

        [Fact]
        public void FailedRepeatabilityTestNeedsNoAdjustment()
        {
            var tests = _factory.CreateTestChapter(TestChapterType.AdditionalTest);
            var repeatability = tests.Items.OfType<ActivityWorkflowItem>().First(i => i.Name == "InternalRepeatabilityAbaTestActivity");
            ((FakeActivity)repeatability.CreateActivity()).Fail();

            // A failed repeatability test leads to an adjustment chapter with no items.
            Assert.Empty(_factory.CreateAdjustmentChapter(tests.Items.ToList()).Items);
        }
    }
}
