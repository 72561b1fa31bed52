/*
 * Exercises the Cellula checklists and the two workflows that chain them into a report. The
 * single-activity tests answer every checklist item through its options, finish, and then read the
 * activity's Result. The workflow tests start an executable, flatten its chapters into one ordered
 * item list, and step through it with Start, so each item index follows the workflow order. Check
 * answers a whole checklist with one option, and Finish clears the N/A left beside a test result.
 * The report files written to the export folder are read back as text and matched against row
 * attributes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.Cleaning;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.FunctionalChecks;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.VisualChecks;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.DiagnosticsTests;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.InterfaceTests;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PerformanceVerification;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PreventiveMaintenance;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.Preparation;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Tests
{
    public class WorkflowTests
    {
        [Fact]
        public async Task VisualChecks_OneItemNotPassedFailsTheChecks()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<VisualChecksActivity>();
                await activity.StartAsync();

                // There are twelve items. Only the last gets Fail and the rest get Pass, and that
                // single Fail is enough to make the overall result Failed.
                Assert.Equal(12, activity.Checklist.Count());
                foreach (var item in activity.Checklist)
                {
                    item.Options.First(option => option.NameKey == (item == activity.Checklist.Last() ? "Balance:ChecklistResultFail" : "Balance:ChecklistResultPass")).IsChecked = true;
                }

                await activity.Finish();

                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }

        [Fact]
        public async Task Cleaning_EveryItemNotApplicableGivesNoInfo()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<CleaningActivity>();
                // With every item answered N/A, the result is NoInfo rather than Passed or Failed.
                await Check(activity, "Balance:NA");

                Assert.Equal(ExecutorResult.NoInfo, activity.Result);
            }
        }

        /// <summary>
        /// Visual checks picked from the menu while the home screen, back after the cleaning, reads its data again: the
        /// pick waits for the home screen, as the shell's menu picks do, and opens.
        /// </summary>
        [Fact]
        public async Task VisualChecks_PickedWhileTheHomeScreenReadsItsDataAgain_Opens()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                await Check(await program.StartAsync<CleaningActivity>(), "Balance:NA");

                var activity = await program.StartAsync<VisualChecksActivity>();

                // Assert.Same shows the picked activity became current rather than being dropped
                // while the home screen was busy.
                Assert.Same(activity, program.Executor.CurrentActivity);
            }
        }

        [Fact]
        public async Task FunctionalChecks_AnItemNeedingAttentionDoesNotFailTheChecks()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<FunctionalChecksActivity>();
                await activity.StartAsync();
                foreach (var item in activity.Checklist)
                {
                    // Only the first item gets NeedAttention and the rest get Pass, yet the result
                    // stays Passed, so NeedAttention does not count as a failure.
                    item.Options.First(option => option.NameKey == (item == activity.Checklist.First() ? "Balance:ChecklistResultNeedAttention" : "Balance:ChecklistResultPass")).IsChecked = true;
                }

                await activity.Finish();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
            }
        }

        [Fact]
        public async Task PerformanceVerification_TheSlideTestsOfTheWorkflowGoIntoThePvCertificate()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var executable = await program.StartAsync<PerformanceVerificationExecutable>();
                // Items from all chapters in order: index 0 is preparation, 1 the slide tests and
                // 2 the report.
                var items = executable.Chapters.SelectMany(chapter => chapter.Items).ToList();

                var preparation = await Start<PreparationActivity>(executable, items[0]);
                await preparation.Finish();

                var slides = await Start<TestWithSlidesActivity>(executable, items[1]);
                // No concentration job has run yet, so the mandatory tests are not done until the
                // loop has run all three.
                Assert.False(slides.AreAllMandatoryTestsDone());
                foreach (var (test, slide) in new[] { (CellulaTest.Concentration_1_Test, "PV_Test_Slide_1E5"), (CellulaTest.Concentration_2_Test, "PV_Test_Slide_1E6"), (CellulaTest.Concentration_3_Test, "PV_Test_Slide_5E6") })
                {
                    // Each job gets a slide whose test name matches its concentration and whose
                    // lot number carries the test's enum value. This gives L-0, L-1 and L-2, as
                    // the certificate check below expects.
                    program.Instrument.Slide = new ProtobufInstrument.Cellula.PvkSlide { TestName = slide, SerialNumber = "S-1", LotNumber = "L-" + (int)test, ExpiryYear = 2030, ExpiryMonth = 1, ReferenceConcentration = 100000, Tolerance = 10 };
                    await slides.StartConcentrationJob(test);
                    Assert.True(SpinWait.SpinUntil(() => !slides.TestIsRunning, 60000));
                    // Each result is read before the slide for the next job is put in place.
                    await Program.ReadTheResultAsync();
                }

                Assert.True(slides.AreAllMandatoryTestsDone());
                // Finish is used rather than Check because the rows already hold the jobs' results
                // and only the N/A beside them has to be cleared.
                await Finish(slides);
                Assert.Equal(ExecutorResult.Passed, slides.Result);

                var report = await Start<CreateReportActivity>(executable, items[2]);
                report.Remark = "Slides within tolerance";
                // The report file is read right after the two ProceedAsync calls, so it must
                // already be written by then.
                await report.ProceedAsync();
                await report.ProceedAsync();

                // Read as text: the rows are matched by the attribute text the report writer puts into the file.
                var certificate = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\LARS III\Export", TypeOfReport.PV_REPORT + ".xml"));
                Assert.Contains("ReportType=\"CytoDirectPerformanceVerification\"", certificate);
                Assert.Contains($"<OneColumnRow Label=\"\" Key=\"\" Column1=\"{ExecutorResult.Passed}\" />", certificate);
                Assert.Contains($"<TwoColumnRow Label=\"CytoDirect\" Key=\"\" Column1=\"{Program.SerialNumber}\"", certificate);
                // Lot numbers are taken in document order from rows whose first column is the lot
                // number label, giving one per test: L-0, L-1, L-2.
                Assert.Equal(new[] { "L-0", "L-1", "L-2" }, Regex.Matches(certificate, $"Column1=\"{CellulaText.LotNumber}\" Column2=\"([^\"]*)\"").Cast<Match>().Select(match => match.Groups[1].Value));
                // There is one repetition row per count, so three tests times Repetitions rows.
                // The first is 99500, the first count of the first job.
                var counts = Regex.Matches(certificate, "<FourColumnRow Label=\"Repetition \\d\" Key=\"\" Column1=\"(\\d+)\"").Cast<Match>().Select(match => match.Groups[1].Value).ToList();
                Assert.Equal(3 * ProtobufInstrument.Cellula.Repetitions, counts.Count);
                Assert.Equal("99500", counts[0]);
                // The remark set on the report activity appears as a row's first column.
                Assert.Contains("Column1=\"Slides within tolerance\"", certificate);
            }
        }

        [Fact]
        public async Task PreventiveMaintenance_TheChecksTestsAndServiceDatesGoIntoTheMaintenanceReport()
        {
            using (var program = new Program())
            {
                // LightSource in FaultyParts fails the light source check in diagnostics. That
                // makes the diagnostics result Failed, and the maintenance report shows the row as
                // Fail.
                program.Instrument.FaultyParts.Add("LightSource");
                await program.ConnectAsync();
                var executable = await program.StartAsync<PreventiveMaintenanceExecutable>();
                var items = executable.Chapters.SelectMany(chapter => chapter.Items).ToList();

                // Workflow order: 0 preparation, 1 visual checks, 2 cleaning, 3 interface tests, 4
                // diagnostics, 5 functional checks, 6 service date, 7 report.
                await (await Start<PreparationActivity>(executable, items[0])).Finish();
                await Check(await Start<VisualChecksActivity>(executable, items[1]), "Balance:ChecklistResultPass");
                await Check(await Start<CleaningActivity>(executable, items[2]), "Balance:Done");

                var interfaceTests = await Start<InterfaceTestsActivity>(executable, items[3]);
                // Interface jobs 3, 4 and 5 and diagnostics jobs 1, 4 and 5 are run. For
                // diagnostics, these jobs are enough for AreAllMandatoryTestsDone to hold before
                // it is finished.
                foreach (var job in new[] { 3, 4, 5 })
                {
                    await interfaceTests.StartInterfaceTestJob(job);
                    Assert.True(SpinWait.SpinUntil(() => !interfaceTests.TestIsRunning, 60000));
                    await Program.ReadTheResultAsync();
                }

                await Finish(interfaceTests);
                var diagnostics = await Start<DiagnosticsActivity>(executable, items[4]);
                foreach (var job in new[] { 1, 4, 5 })
                {
                    await diagnostics.StartDiagnosticsJob(job);
                    Assert.True(SpinWait.SpinUntil(() => !diagnostics.TestIsRunning, 60000));
                    await Program.ReadTheResultAsync();
                }

                Assert.True(diagnostics.AreAllMandatoryTestsDone());
                await Finish(diagnostics);
                Assert.Equal(ExecutorResult.Failed, diagnostics.Result);
                // The failed diagnostics result does not block the workflow; the next item still
                // starts.
                await Check(await Start<FunctionalChecksActivity>(executable, items[5]), "Balance:ChecklistResultPass");

                var serviceDate = await Start<ServiceDateActivity>(executable, items[6]);
                // The service date activity is polled until ReadyState before its next date is
                // set.
                Assert.True(SpinWait.SpinUntil(() => serviceDate.State == CommonBaseClasses.Data.ServiceDate.ServiceDateActivityState.ReadyState, 10000));
                serviceDate.NextServiceDate = new DateTime(DateTime.Today.Year + 1, 3, 31);
                await serviceDate.Finish();

                var report = await Start<CreateReportActivity>(executable, items[7]);
                await report.ProceedAsync();
                await report.ProceedAsync();

                var maintenance = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\LARS III\Export", TypeOfReport.CYTODIRECT_MAINTENANCE + ".xml"));
                Assert.Contains("ReportType=\"CytoDirectMaintenance\"", maintenance);
                // The next service date set above appears in the report in year-month-day form in
                // a second column.
                Assert.Contains($"Column2=\"{DateTime.Today.Year + 1}-03-31\"", maintenance);
                Assert.Contains($"Label=\"{CellulaText.InterfaceTestsTitle}\"", maintenance);
                // Each test row shows its result as the translated option name: Fail for the light
                // source row and Pass for the adapter row.
                Assert.Contains($"Column1=\"{CellulaText.LightSourceCheck}\" Column2=\"{Localization.LocalizationManager.Translate("Balance:ChecklistResultFail")}\"", maintenance);
                Assert.Contains($"Column1=\"{CellulaText.AdapterDetection}\" Column2=\"{Localization.LocalizationManager.Translate("Balance:ChecklistResultPass")}\"", maintenance);
            }
        }

        private static async Task<T> Start<T>(WorkflowBaseProExecutable executable, Calralio.Workflow.IWorkflowItem item) where T : Activity.BaseActivity
        {
            // An item the executable cannot start yet fails here, and the failure message carries
            // the item's name.
            Assert.True(executable.CanStartItem(item), item.Name);
            executable.StartItem(item);
            // The cast throws if the current activity is not T. The 200 ms pause follows, before
            // the caller uses the activity.
            var activity = (T)executable.CurrentActivity;
            await Task.Delay(200);
            return activity;
        }

        /// <summary>
        /// Answers every item of the checklist with the option and finishes it.
        /// </summary>
        private static async Task Check(ChecklistActivity activity, string option)
        {
            // A checklist still in AwaitingStart is started first; one the caller already started
            // is used as it is.
            if (activity.State == ChecklistActivityState.AwaitingStart)
            {
                await activity.StartAsync();
            }

            foreach (var item in activity.Checklist)
            {
                // First throws if an item has no option with the given key.
                item.Options.First(candidate => candidate.NameKey == option).IsChecked = true;
            }

            await activity.Finish();
        }

        /// <summary>
        /// Finishes a checklist whose tests checked their results, as the view's radio buttons leave it: the N/A
        /// the rows started with cleared where a result came.
        /// </summary>
        private static async Task Finish(ChecklistActivity activity)
        {
            // A row with more than one checked option holds a test result beside its initial N/A.
            // Single throws if such a row has no N/A option or several.
            foreach (var item in activity.Checklist.Where(item => item.Options.Count(option => option.IsChecked) > 1))
            {
                item.Options.Single(option => option.NameKey == "Balance:NA").IsChecked = false;
            }

            await activity.Finish();
        }
    }
}
