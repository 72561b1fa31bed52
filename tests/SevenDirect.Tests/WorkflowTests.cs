/*
 * Drives the SevenDirect maintenance and certification workflows end to end through the test
 * program. Each test writes the service tool certificate files into the configuration data folder,
 * connects, starts an executable and walks its chapters item by item. The preparation item decides
 * which chapters follow. Each executor test is run by selecting a tool file, proceeding, waiting
 * for the method and proceeding again. Assertions then read the chapter list, item results, the
 * customer report reached through the activities' private report handler, and the files and
 * service events in the program's store. Every test builds and disposes its own Program in a using
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.SevenDirectCertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.SevenDirectMaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest.InputsTestResistivity;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhMvInput;
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DefineNextSteps;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.VisualChecksAndCleaning;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Data.ServiceDate;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Tests
{
    /// <summary>
    /// Every test is async and awaits each activation, so the next step only runs once the executor
    /// has switched to the started activity.
    /// </summary>
    public class WorkflowTests
    {
        [Fact]
        public async Task Maintenance_Prepared_ItsLastTestIsTheResistivityInputsTest()
        {
            using (var program = new Program())
            {
                // Tool files are written before the preparation item starts, because that step
                // looks for them in the configuration data folder.
                ToolFiles.WriteVoltmeter();
                // One temperature point, NTC 94.98 and Pt1000 1.0000 kOhm; WriteMeterKit stores it
                // as two resistor records, the NTC one first.
                ToolFiles.WriteMeterKit((94.98m, 1.0000m));
                await program.ConnectAsync();
                // The awaited result is cast to the concrete executable so its Chapters can be
                // walked.
                var maintenance = (SevenDirectMaintenanceExecutable)await program.StartExecutableAsync<SevenDirectMaintenanceExecutable>();
                // Before preparation the executable has one chapter holding one item; Single()
                // fails the test if that changes.
                var preparation = (Activities.Maintenance.MaintenanceReport.Preparation.PreparationActivity)await program.StartItemAsync(maintenance, maintenance.Chapters.Single().Items.Single());
                // Proceeding appends the chapters the preparation chose, so Chapters.Last() below
                // is the newly opened one.
                preparation.Proceed();

                // The SD20/SD50 variant's inputs test, handed to the maintenance by the device container.
                Assert.IsType<InputsTestResistivityActivity>(((Workflow.ActivityWorkflowItem)maintenance.Chapters.Last().Items.Last()).CreateActivity());
            }
        }

        /// <summary>
        /// The technician leaves the maintenance while its first step still releases the instrument: the step is
        /// ended once it has started, and the home screen is back.
        /// </summary>
        [Fact]
        public async Task Maintenance_LeftWhileVisualChecksReleaseTheInstrument_EndsOnTheHomeScreen()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                ToolFiles.WriteMeterKit((94.98m, 1.0000m));
                await program.ConnectAsync();
                var maintenance = (SevenDirectMaintenanceExecutable)await program.StartExecutableAsync<SevenDirectMaintenanceExecutable>();
                ((Activities.Maintenance.MaintenanceReport.Preparation.PreparationActivity)await program.StartItemAsync(maintenance, maintenance.Chapters.Single().Items.Single())).Proceed();
                // StartItem is called without awaiting, so the cancel below reaches the visual
                // checks step while it is still starting.
                maintenance.StartItem(maintenance.Chapters.Last().Items[0]);
                Assert.IsType<VisualChecksAndCleaningActivity>(maintenance.CurrentActivity);

                // Awaiting the cancel makes the current activity below be read only after the
                // executor has finished switching.
                await program.Executor.CancelAsync();

                Assert.IsType<Activities.HomeActivity.HomeActivity>(program.Executor.CurrentActivity);
            }
        }

        [Fact]
        public async Task Certification_PreparedWithTheToolFiles_OffersTheAsFoundTestsAndReportsTheirResults()
        {
            using (var program = new Program())
            {
                // Only the voltmeter file is written, so the first start of the preparation finds
                // the meter kit missing.
                ToolFiles.WriteVoltmeter();
                await program.ConnectAsync();
                var certification = (SevenDirectCertificateReportExecutable)await program.StartExecutableAsync<SevenDirectCertificateReportExecutable>();
                // The item is kept because the same preparation item is started twice, before and
                // after the missing file appears.
                var preparationItem = certification.Chapters.Single().Items.Single();
                // The instrument's firmware (1.0.3) keeps a next service date: that step is queued.
                Assert.True(SpinWait.SpinUntil(() => certification.UpcomingChapters.Contains("Set service date"), 10000));
                // The full queue in order; the spin above only waits for its last entry to be
                // added.
                Assert.Equal(new[] { "As found test", "Define next steps", "As left test", "Create certificate", "Set service date" }, certification.UpcomingChapters);

                // Starting the preparation checks the tool files; its state, not an exception,
                // reports the missing one.
                var preparation = (PreparationActivity)await program.StartItemAsync(certification, preparationItem);
                // The meter calibration kit's file is not there yet.
                Assert.Equal(PreparationActivityState.MissingFileError, preparation.State);
                // Two points give four records in this order: NTC 94.98, NTC 30.0, Pt1000 1.0000
                // and Pt1000 1.0974 kOhm.
                ToolFiles.WriteMeterKit((94.98m, 1.0000m), (30.0m, 1.0974m));
                // Starting the same item again repeats the file check, which now finds both files.
                preparation = (PreparationActivity)await program.StartItemAsync(certification, preparationItem);
                preparation.Proceed();

                // The tests of the as-found test chapter, named as the menu names them.
                Assert.Equal(new[] { "pH mV input", "pH temp NTC 30kΩ", "Temp input" }, certification.Chapters.Last().Items.Select(item => item.Name));
                // Items[0] of the as-found chapter is the pH mV input test, measured with the
                // voltmeter.
                var test = (PhMvInputActivity)await program.StartItemAsync(certification, certification.Chapters.Last().Items[0]);
                ToolFiles.Select(test, ToolFiles.Voltmeter);
                // The first Proceed starts the method on the instrument; WaitForMethod then blocks
                // for up to 30 s until a result is read.
                await test.Proceed();
                ToolFiles.WaitForMethod(test);
                // The second Proceed accepts the shown result and ends the step, which sets the
                // chapter item's result.
                await test.Proceed();

                Assert.Equal(ExecutorResult.Passed, certification.Chapters.Last().Items[0].Result);
                // The finished test also leaves a service event for the connected instrument's
                // serial number in the store.
                Assert.Contains(program.Store.ServiceEvents, e => e.SerialNumber == Program.SerialNumber);
            }
        }

        [Fact]
        public async Task Certification_AsFoundTest_EntersItsResultIntoTheReport()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                ToolFiles.WriteMeterKit((94.98m, 1.0000m), (30.0m, 1.0974m));
                await program.ConnectAsync();
                var certification = (SevenDirectCertificateReportExecutable)await program.StartExecutableAsync<SevenDirectCertificateReportExecutable>();
                ((PreparationActivity)await program.StartItemAsync(certification, certification.Chapters.Single().Items.Single())).Proceed();
                // The test is stopped after the method, without the closing Proceed, to show the
                // report already holds the result.
                var test = (PhMvInputActivity)await program.StartItemAsync(certification, certification.Chapters.Last().Items[0]);
                ToolFiles.Select(test, ToolFiles.Voltmeter);
                await test.Proceed();
                ToolFiles.WaitForMethod(test);

                // The report handler is a private field declared on ExecutorBaseActivity and read
                // by reflection; if the field is renamed, GetField returns null and the test fails
                // with a null reference.
                var report = ((ICustomerReportFileHandler)typeof(Activities.BaseClasses.Executor.ExecutorBaseActivity).GetField("_customerReportFileHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(test)).GetActCustomerReport();
                // Depth-first search: returns the item when its id is PhMvInput, otherwise the
                // first non-null match among its children, or null if none matches.
                ICustomerReportItem Find(ICustomerReportItem item) => item.getItemId() == "PhMvInput" ? item
                    : Enumerable.Range(0, item.getNoOfChildren()).Select(i => Find(item.getChild(i))).FirstOrDefault(found => found != null);

                Assert.Equal(ExecutorResult.Passed, test.Result);
                // The test's entry in the report carries the verdict of the run.
                Assert.Equal(ExecutorResult.Passed.ToString(), Find(report).getValue());
            }
        }

        [Fact]
        public async Task Certification_NextStepsAfterTheAsFoundTests_PutTheirResultsIntoTheReportAndOpenTheAsLeftTests()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                ToolFiles.WriteMeterKit((94.98m, 1.0000m), (30.0m, 1.0974m));
                await program.ConnectAsync();
                var certification = (SevenDirectCertificateReportExecutable)await program.StartExecutableAsync<SevenDirectCertificateReportExecutable>();
                ((PreparationActivity)await program.StartItemAsync(certification, certification.Chapters.Single().Items.Single())).Proceed();
                var asFound = certification.Chapters.Last();
                // Zip pairs the three as-found items with voltmeter, meter kit and meter kit; it
                // stops at the shorter sequence, so any fourth item would be skipped.
                foreach (var (item, tool) in asFound.Items.Zip(new[] { ToolFiles.Voltmeter, ToolFiles.MeterKit, ToolFiles.MeterKit }, (item, tool) => (item, tool)))
                {
                    // Cast to the shared base type, since the three tests are different activity
                    // classes.
                    var test = (Activities.BaseClasses.Executor.ExecutorBaseActivity)await program.StartItemAsync(certification, item);
                    ToolFiles.Select(test, tool);
                    await test.Proceed();
                    ToolFiles.WaitForMethod(test);
                    await test.Proceed();
                }

                // After the as-found tests, the last chapter holds only the define next steps
                // item.
                var nextSteps = (DefineNextStepsActivity)await program.StartItemAsync(certification, certification.Chapters.Last().Items.Single());
                // Checks the first option of the checklist entry tied to the Continue result,
                // which decides the next chapter.
                nextSteps.Checklist.Single(item => ((DefineNextStepsItem)item).RelatedEnumResult == NextStepResult.Continue).Options.First().IsChecked = true;
                await nextSteps.Finish();

                Assert.Equal(ExecutorResult.Passed, nextSteps.Result);
                // Choosing Continue appends the as left chapter as the last one.
                Assert.Equal("As left test", certification.Chapters.Last().Name);
                // Here the handler field is read from DefineNextStepsActivity's own type rather
                // than the executor base.
                var report = ((ICustomerReportFileHandler)typeof(DefineNextStepsActivity).GetField("_customerReportFileHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(nextSteps)).GetActCustomerReport();
                var ids = new List<string>();
                // Walk records every item id of the report tree in pre-order, the root first.
                void Walk(ICustomerReportItem item)
                {
                    ids.Add(item.getItemId());
                    for (int i = 0; i < item.getNoOfChildren(); i++)
                    {
                        Walk(item.getChild(i));
                    }
                }

                Walk(report);
                // The tool files the as-found tests used are listed; their temporary copies are gone.
                Assert.Contains("Certification Tools", ids);
                Assert.Contains("ListOfConfigFilesUsed", ids);
                // The certificate temporary folder must be deleted once next steps have listed the
                // tool files.
                Assert.False(Directory.Exists(CommonBaseConstants.CertificateTempPath));
            }
        }

        [Fact]
        public async Task MaintenanceReport_TakesTheResultsAndToolFilesOfTheTestsRunInIt()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                ToolFiles.WriteMeterKit((30.0m, 1.0974m));
                await program.ConnectAsync();
                // The create report step is started only to reach its report handler and is then
                // cancelled.
                var create = await StartStepAsync(program);
                var report = (ICustomerReportFileHandler)typeof(CreateMaintenanceReportActivity)
                    .GetField("_customerReportFileHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(create);
                await program.Executor.CancelAsync();
                // The report the maintenance workflow keeps, and its inputs test run in it.
                report.CreateFile(TypeOfReport.Maintenancereport);
                // The inputs test is started on its own, outside the maintenance workflow, and
                // bound to that report handler.
                var test = await program.StartAsync<InputsTestResistivityActivity>();
                test.SetCustomerReportFileHandler(report);
                ToolFiles.Select(test, ToolFiles.Voltmeter);
                // Select sets only the first file pair; the resistivity inputs test also needs the
                // meter kit as its second tool file.
                test.FileName2 = ToolFiles.MeterKit;
                test.FullFileName2 = Path.Combine(CommonBaseConstants.ConfigDataPath, ToolFiles.MeterKit);
                await test.Proceed();
                ToolFiles.WaitForMethod(test);
                await test.Proceed();

                // Starting the step again makes it build the report from the handler, which now
                // holds the test's results.
                create = await StartStepAsync(program);
                await create.ProceedAsync();

                Assert.False(create.HasChecksumError);
                var content = report.GetActCustomerReport();
                // Collects the ids of the children of each top-level MainContent node only, not of
                // the whole tree.
                var ids = Enumerable.Range(0, content.getNoOfChildren()).Select(content.getChild).Where(item => item.getClassName() == "MainContent")
                    .SelectMany(main => Enumerable.Range(0, main.getNoOfChildren()).Select(i => main.getChild(i).getItemId())).ToList();
                // The test's entry, its results read from its result file, and the section of the tool files.
                Assert.Equal(2, ids.Count(id => id == "InputsResistivity"));
                Assert.Contains("Certification Tools", ids);
            }
        }

        [Fact]
        public async Task Maintenance_RunToItsEnd_SendsItsReportWithTheChecklistAnswersToDsm()
        {
            using (var program = new Program())
            {
                ToolFiles.WriteVoltmeter();
                ToolFiles.WriteMeterKit((30.0m, 1.0974m));
                // Maintenance is listed as a service document type before connecting; the final
                // assertion expects the report stored under a Maintenance folder.
                program.Store.ServiceDocumentTypes.Add("Maintenance");
                await program.ConnectAsync();
                var maintenance = (SevenDirectMaintenanceExecutable)await program.StartExecutableAsync<SevenDirectMaintenanceExecutable>();
                ((Activities.Maintenance.MaintenanceReport.Preparation.PreparationActivity)await program.StartItemAsync(maintenance, maintenance.Chapters.Single().Items.Single())).Proceed();
                var steps = maintenance.Chapters.Last().Items;
                var answered = new List<string>();
                // The first two steps are checklists; every question gets its first option, and
                // its text is kept for the final check.
                foreach (var step in steps.Take(2))
                {
                    var checklist = (ChecklistBaseActivity)await program.StartItemAsync(maintenance, step);
                    foreach (var item in checklist.ChecklistTables.SelectMany(table => table.Checklist))
                    {
                        item.Options[0].IsChecked = true;
                        answered.Add(item.Text);
                    }

                    await checklist.Finish();
                }

                // The remaining steps are executor tests; only the resistivity inputs test gets
                // tool files set here, and each is run with the two-Proceed pattern.
                foreach (var step in steps.Skip(2))
                {
                    var test = (Activities.BaseClasses.Executor.ExecutorBaseActivity)await program.StartItemAsync(maintenance, step);
                    if (test is InputsTestResistivityActivity inputs)
                    {
                        ToolFiles.Select(inputs, ToolFiles.Voltmeter);
                        inputs.FileName2 = ToolFiles.MeterKit;
                        inputs.FullFileName2 = Path.Combine(CommonBaseConstants.ConfigDataPath, ToolFiles.MeterKit);
                    }

                    await test.Proceed();
                    ToolFiles.WaitForMethod(test);
                    await test.Proceed();
                }

                var serviceDate = (ServiceDateActivity)await program.StartItemAsync(maintenance, maintenance.Chapters.Last().Items.Single());
                // The service date step loads asynchronously, so the date is set only after it
                // reaches ReadyState, within 10 s.
                Assert.True(SpinWait.SpinUntil(() => serviceDate.State == CommonBaseClasses.Data.ServiceDate.ServiceDateActivityState.ReadyState, 10000));
                // The next service date is set 200 days after today.
                serviceDate.NextServiceDate = DateTime.Today.AddDays(200);
                await serviceDate.Finish();
                var create = (CreateMaintenanceReportActivity)await program.StartItemAsync(maintenance, maintenance.Chapters.Last().Items.Single());
                await create.ProceedAsync();

                // The report of the maintenance, as DSM keeps it, holds what the technician answered in both checklists.
                var report = System.Text.Encoding.UTF8.GetString(program.Store.Files.Single(file => file.Key.EndsWith(@"\Maintenance\Maintenance.xml")).Value);
                // The report is XML, so each answer is searched for in its escaped form; text with
                // an ampersand would otherwise not match.
                Assert.All(answered, text => Assert.Contains(System.Security.SecurityElement.Escape(text), report));
            }
        }

        /// <summary>
        /// Starts the maintenance workflow's last step, as its dashboard does.
        /// </summary>
        private static async Task<CreateMaintenanceReportActivity> StartStepAsync(Program program)
        {
            // The create report item is looked up among the device's ungrouped items by full type
            // name; Single fails if it is missing or listed twice.
            var item = program.Core.Context.DeviceInfo.UnGroupedItems.Single(i => i.Type == typeof(CreateMaintenanceReportActivity).FullName);
            // Enqueue makes the activation wait for a running screen switch instead of being
            // refused.
            return (CreateMaintenanceReportActivity)await program.Executor.ActivateActivityAsync(item, Core.ActivationFlags.IsUserActivity | Core.ActivationFlags.Enqueue);
        }
    }
}
