using System.Linq;
using System.Threading.Tasks;
using System;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.GsstReference;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTestsReport;
using PRIRONOR.Calralio.Core;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Tests
{
    public class FunctionalTestsReportTests
    {
        /// <summary>
        /// The functional test report starts with its preparation; once that is done the functional tests open,
        /// without the tests the home screen hid for this instrument (no cover-ups, no data option board).
        /// </summary>
        [Fact]
        public async Task FunctionalTestsReport_OpensTheInstrumentsTestsAfterThePreparation()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var item = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(FunctionalTestsReportExecutable).FullName);
                var workflow = (FunctionalTestsReportExecutable)await program.Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity);
                var preparation = workflow.Chapters.Single().Items.Single();

                workflow.StartItem(preparation);
                await ((PreparationActivity)workflow.CurrentActivity).Finish();

                Assert.False(workflow.Chapters[0].IsOpen);
                Assert.Equal(new[] { DrabeBexText.BasicTestsTitle, DrabeBexText.MechanicsTestsTitle, DrabeBexText.SensorsTestsTitle, DrabeBexText.PumpTestTitle, DrabeBexText.StirrerTestTitle },
                    workflow.Chapters[1].Items.Select(i => i.Name).ToArray());
                Assert.Equal(new[] { Balance.Properties.Text.Adjustments, DrabeBexText.MechanicsTestsAfterAdjustmentTitle, DrabeBexText.CreateReportTitle }, workflow.UpcomingChapters.ToArray());
                Assert.False(workflow.CanFinish);
            }
        }
    }

    public class ReloadedSubWorkflowTests
    {
        /// <summary>
        /// Rebuilt from the stored results of an earlier run, the inspection, cleaning and parts chapter still
        /// answers for each of its items whether it can be started.
        /// </summary>
        [Fact]
        public async Task InspectionCleaningAndParts_ReloadedFromStoredResults_AnswersForItsItems()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var workflow = new Workflow.InspectionCleaningAndParts.InspectionCleaningAndPartsWorkflow(program.Core, program.Core);

                await workflow.InitializeAsync(new System.Collections.Generic.Dictionary<object, ExecutorResult>
                {
                    { CustomerReportXmlGenerators.DrabeBexActivity.VisualChecks, ExecutorResult.Completed },
                    { CustomerReportXmlGenerators.DrabeBexActivity.Cleaning, ExecutorResult.Completed }
                });

                Assert.All(workflow.Chapters.Single().Items, item => Assert.True(workflow.CanStartItem(item)));
            }
        }

        /// <summary>
        /// Rebuilt from the stored results of an earlier run, the functional tests chapter still answers for
        /// each of its items whether it can be started.
        /// </summary>
        [Fact]
        public async Task FunctionalTests_ReloadedFromStoredResults_AnswersForItsItems()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var workflow = new Workflow.FunctionalTests.FunctionalTestsWorkflow(program.Core, program.Core);

                await workflow.InitializeAsync(new System.Collections.Generic.Dictionary<object, ExecutorResult>
                {
                    { CustomerReportXmlGenerators.DrabeBexActivity.BasicTests, ExecutorResult.Passed }
                });

                Assert.All(workflow.Chapters.Single().Items, item => Assert.True(workflow.CanStartItem(item)));
            }
        }

        /// <summary>
        /// Rebuilt from the stored results of an earlier run, the closing steps chapter still answers for each
        /// of its items whether it can be started.
        /// </summary>
        [Fact]
        public async Task ClosingSteps_ReloadedFromStoredResults_AnswersForItsItems()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var workflow = new Workflow.ClosingSteps.ClosingStepsWorkflow(program.Core);

                await workflow.InitializeAsync(new System.Collections.Generic.Dictionary<object, ExecutorResult>
                {
                    { CustomerReportXmlGenerators.DrabeBexActivity.NextServiceDate, ExecutorResult.Ok }
                });

                Assert.All(workflow.Chapters.Single().Items, item => Assert.True(workflow.CanStartItem(item)));
            }
        }
    }

    public class GsstReferenceTests
    {
        /// <summary>
        /// The referenced functional test report's result decides the step's result; a partly filled
        /// reference is refused.
        /// </summary>
        [Fact]
        public async Task GsstReference_TakesTheReferencedReportsResult()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<GsstReferenceActivity>();

                activity.ReportDate = new DateTime(2026, 3, 1);
                Assert.Throws<ArgumentException>(() => activity.ReportTitle = string.Empty);
                activity.ReportTitle = "GSST 2026";
                activity.ReportResult = Balance.Properties.Text.ChecklistResultFail;
                await activity.Finish();

                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }

        /// <summary>
        /// On its screen, made as the shell makes it, a date entered and then cleared again is not kept: the
        /// reference, now empty, can be finished.
        /// </summary>
        [Fact]
        public async Task GsstReference_DateClearedOnTheScreen_IsNotKept()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<GsstReferenceActivity>();
                var screen = (GsstReferenceActivityViewModel)screens[activity];

                screen.ReportDate = new DateTime(2026, 3, 1);
                screen.ReportDate = null;

                Assert.Null(activity.ReportDate);
                Assert.True(screen.ProceedCommand.CanExecute());
            }
        }
    }
}
