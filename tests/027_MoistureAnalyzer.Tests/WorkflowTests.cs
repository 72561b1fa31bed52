using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// Adjustments cascade from the first failed test (repeatability failures call for none): a failed linearity
        /// test calls for the linearity adjustment and, on an analyzer with built-in weights, the standard and the
        /// internal sensitivity adjustments.
        /// </summary>
        [Fact]
        public async Task AdjustmentChapter_AfterAFailedLinearityTest_ChainsTheLinearityAndTheInternalSensitivityAdjustments()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var factory = Assert.IsType<Workflow.TestChapterFactory>(program.Device.GetInstance<ITestChapterFactory>());
                var testChapter = new Chapter();
                var failed = new[] { typeof(PRIRONOR.Calralio.Balance.Test.Repeatability.External.ExternalRepeatabilityTestActivity),
                    typeof(PRIRONOR.Calralio.Balance.Test.Linearity.Differential.LinearityDifferentialTestActivity) }.Select(program.Core.GetActivityDisplayName).ToList();
                var tests = factory.CreateTestChapter(WorkflowBase.Workflow.TestChapterType.AdditionalTest).Items
                    .Select(item => (IWorkflowItem)new FinishedItem(program.Core, item.Name, failed.Contains(item.Name) ? ExecutorResult.Failed : ExecutorResult.Passed, testChapter)).ToList();

                var chapter = factory.CreateAdjustmentChapter(tests);

                Assert.Equal(new[] { typeof(PRIRONOR.Calralio.Balance.Adjustment.Linearity.LinearityAdjustmentActivity), typeof(PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivity),
                        typeof(PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivity), typeof(PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustmentActivity) }
                    .Select(program.Core.GetActivityDisplayName), chapter.Items.Select(item => item.Name));
            }
        }

        [Fact]
        public async Task LoadData_ChainsLoadCellDataTypeDataAndDeviceConfiguration_OnlyInThatOrder()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var item = program.MenuItem(typeof(LoadDataExecutable));

                var workflow = (LoadDataExecutable)await program.Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity);

                var items = workflow.Chapters.Single().Items;
                Assert.Equal(new[] { typeof(LoadData.LoadCellDataActivity), typeof(TypeData.TypeDataActivity), typeof(DeviceConfiguration.DeviceConfigurationActivity) }
                    .Select(program.Core.GetActivityDisplayName), items.Select(i => i.Name));
                Assert.True(workflow.CanStartItem(items[0]));
                Assert.False(workflow.CanStartItem(items[1]));
                Assert.False(workflow.CanFinish);
            }
        }
    }

    /// <summary>
    /// A finished test of a test chapter, with its result.
    /// </summary>
    internal sealed class FinishedItem : ActivityWorkflowItem
    {
        private readonly ExecutorResult _result;

        public FinishedItem(IActivityFactory activityFactory, string name, ExecutorResult result, Chapter chapter)
            : base(activityFactory, typeof(TypeData.TypeDataActivity), chapter, name)
        {
            _result = result;
        }

        public override ExecutorResult Result => _result;
    }
}
