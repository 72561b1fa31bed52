/*
 * Tests which adjustments a balance family's test-chapter factory chains after tests have run.
 * Each test opens a Program for one family name, connects it, resolves ITestChapterFactory from
 * the device, and passes CreateAdjustmentChapter either fake run results built by Done or the
 * device's own adjustment info. Expected activity types are turned into display names through
 * program.Core, the same lookup Done uses, so items are compared by name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment;
using PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalService;
using PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Balance.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    /// <summary>
    /// The adjustments a family's workflow chains after its tests.
    /// </summary>
    public class ChapterTests
    {
        [Fact]
        public async Task FailedLinearityTest_ChainsTheLinearityAndBothSensitivityAdjustmentsWithExternalWeights()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                var factory = program.Device.GetInstance<ITestChapterFactory>();
                // Builds the family's adjustment-type test chapter only to check its size below.
                var tests = factory.CreateTestChapter(WorkflowBase.Workflow.TestChapterType.Adjustment).Items;

                // Sensitivity passes first and linearity fails second, so the failed linearity
                // test decides the chain.
                var chapter = factory.CreateAdjustmentChapter(new[] { Done(program, typeof(ExternalSensitivityTestActivity), ExecutorResult.Ok), Done(program, typeof(LinearityDifferentialTestActivity), ExecutorResult.Failed) });

                // A change to the family's test list changes this count and fails the test even
                // when the adjustment chain is right.
                Assert.Equal(5, tests.Count);
                // Assert.Equal on sequences checks order as well as content: linearity first, then
                // the service sensitivity adjustment, then the user one.
                Assert.Equal(new[] { typeof(LinearityJalratoAdjustmentActivity), typeof(ExternalServiceSensitivityJalratoAdjustmentActivity), typeof(ExternalUserSensitivityJalratoAdjustmentActivity) }
                    .Select(program.Core.GetActivityDisplayName), chapter.Items.Select(i => i.Name));
            }
        }

        [Fact]
        public async Task OnlyTheFirstFailedTestCounts_AFailedRepeatabilityTestChainsNoAdjustment()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                var factory = program.Device.GetInstance<ITestChapterFactory>();

                // Both tests fail, but repeatability comes first; the empty result below shows the
                // later linearity failure is not used.
                var chapter = factory.CreateAdjustmentChapter(new[] { Done(program, typeof(ExternalRepeatabilityTestActivity), ExecutorResult.Failed), Done(program, typeof(LinearityDifferentialTestActivity), ExecutorResult.Failed) });

                Assert.Empty(chapter.Items);
            }
        }

        [Fact]
        public async Task AFailedEccentricityTestBeforeAFailedLinearityTest_StillChainsTheLinearityAdjustment()
        {
            using (var program = new Program("SELDEVEX"))
            {
                await program.ConnectAsync();
                var factory = program.Device.GetInstance<ITestChapterFactory>();

                // The linearity test here is the SELDEVEX type, not the imported one used with
                // JALRATO, so the name passed in comes from that family's type.
                var chapter = factory.CreateAdjustmentChapter(new[] { Done(program, typeof(Test.Eccentricity.ExternalEccentricityTestActivity), ExecutorResult.Failed), Done(program, typeof(SELDEVEX.Test.Linearity.Differential.LinearityDifferentialTestActivity), ExecutorResult.Failed) });

                // Only the first item is checked: an earlier failed eccentricity test does not
                // stop the linearity adjustment from leading the chain, unlike a failed
                // repeatability test.
                Assert.Equal(program.Core.GetActivityDisplayName(typeof(SELDEVEX.Adjustment.Linearity.LinearityAdjustmentActivity)), chapter.Items.First().Name);
            }
        }

        [Fact]
        public async Task ModuleWithBuiltInWeights_AdjustsWithThemAfterAMissingUserCalibration()
        {
            using (var program = new Program("PBK"))
            {
                await program.ConnectAsync();
                var factory = program.Device.GetInstance<ITestChapterFactory>();
                // The cast throws if the device is not an IBalance; CancellationToken.None means
                // the read cannot be cancelled.
                var info = await ((IBalance)program.Core.Context.Device).GetAdjustmentInfo(System.Threading.CancellationToken.None);

                var chapter = factory.CreateAdjustmentChapter(info);

                // Only the user calibration is missing: the service adjustment is not needed before it.
                Assert.Equal(AdjustmentState.NotOk, info.UserCalibration);
                // Exactly one item is expected, the internal user sensitivity adjustment, with no
                // service adjustment before it.
                Assert.Equal(new[] { program.Core.GetActivityDisplayName(typeof(InternalUserSensitivityAdjustmentActivity)) }, chapter.Items.Select(i => i.Name));
            }
        }

        /// <summary>
        /// Wraps a test type and its result as an already-run workflow item, named by the same
        /// display-name lookup the factory's items use.
        /// </summary>
        private static IWorkflowItem Done(Program program, Type test, ExecutorResult result)
        {
            return new TestResult(program.Core.GetActivityDisplayName(test), result);
        }

        /// <summary>
        /// A test the workflow has run, with its result.
        /// </summary>
        private sealed class TestResult : IWorkflowItem
        {
            public TestResult(string name, ExecutorResult result)
            {
                Name = name;
                Result = result;
            }

            /// <summary>
            /// Both events have empty accessors, so subscriptions are dropped and the fake never
            /// raises anything.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

            public event EventHandler Completed { add { } remove { } }

            public string Name { get; }

            /// <summary>
            /// The fake belongs to no chapter.
            /// </summary>
            public Chapter Chapter => null;

            public bool IsMandatory => true;

            /// <summary>
            /// Settable for the interface, but nothing here reads it.
            /// </summary>
            public bool IsNext { get; set; }

            public ExecutorResult Result { get; }

            public bool HasUnsavedData => false;
        }
    }
}
