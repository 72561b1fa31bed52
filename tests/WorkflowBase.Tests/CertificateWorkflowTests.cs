/*
 * Drives a certificate report workflow built from test subclasses of the certificate base classes.
 * TestChapters makes the chapters from marker classes. The Activities factory creates NextSteps
 * and CreateCertificate, and the tests cast the other activities to Step and complete them with a
 * chosen result. Each test first calls _report.InitializeAsync, then starts items by name through
 * StartAsync, completes them through RunAsync and picks next steps through ChooseAsync. It then
 * checks which chapters exist, which items may start, and what ends up in the report file, the bin
 * file and the upload list. The workflow, the next steps activity and the certificate activity all
 * share one report file handler, so what one step writes the next one reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Tests;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using Xunit;

namespace PRIRONOR.Calralio.WorkflowBase.Tests
{
    /// <summary>
    /// The certificate report of a device: as found test, define next steps, adjustment and as left
    /// test, create certificate.
    /// </summary>
    public class CertificateWorkflowTests
    {
        /// <summary>
        /// Marker types only; their names become item names, and the finished-results overload
        /// parses them as CertificateTest values.
        /// </summary>
        private class Adjustment { }
        private class Eccentricity { }
        private class Linearity { }

        /// <summary>
        /// Builds each chapter from the marker types in the order given; with withCertificate set,
        /// the certificate question item comes first.
        /// </summary>
        private class TestChapters : CertificateTestChapterFactory
        {
            private readonly Type[] _tests;
            private readonly bool _withCertificate;

            public TestChapters(IActivityFactory activityFactory, bool withCertificate, params Type[] tests) : base(activityFactory)
            {
                _withCertificate = withCertificate;
                _tests = tests;
            }

            public override Chapter CreateTestChapter(TestChapterType testChapterType)
            {
                var chapter = new Chapter();
                if (_withCertificate)
                {
                    chapter.AddItem(new CertificateWorkflowItem(chapter));
                }

                foreach (var test in _tests)
                {
                    chapter.AddItem(GetWorkflowItem(test, chapter, true));
                }

                return chapter;
            }

            /// <summary>
            /// Used when a chapter is rebuilt from results already in the report: each marker's
            /// name is parsed to a CertificateTest and its stored result looked up, so a test
            /// missing from the dictionary throws KeyNotFoundException.
            /// </summary>
            public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
            {
                var chapter = new Chapter();
                foreach (var test in _tests)
                {
                    chapter.AddItem(GetWorkflowItem(test, chapter, true, finishedResults[(CertificateTest)Enum.Parse(typeof(CertificateTest), test.Name)]));
                }

                return chapter;
            }
        }

        private class AsFound : CertificateAsFoundTestBaseWorkflow
        {
            public AsFound(ICertificateTestChapterFactory testChapterFactory) : base(testChapterFactory)
            {
            }
        }

        private class AsLeft : CertificateAsLeftTestBaseWorkflow
        {
            public AsLeft(ICertificateTestChapterFactory testChapterFactory) : base(testChapterFactory)
            {
            }

            /// <summary>
            /// The tests find the as-left chapter by this name.
            /// </summary>
            public override string Name => "As left test";
        }

        private class NextStepsList : DefineNextStepsBaseList
        {
        }

        private class NextSteps : DefineNextStepsBaseActivity
        {
            public NextSteps(IRecordService recordService, ICustomerReportFileHandler files) : base(recordService, new NextStepsList(), files)
            {
            }

            /// <summary>
            /// Ticks the first option of the one checklist item tied to the given result; Single
            /// throws if no item, or more than one, carries it.
            /// </summary>
            public void Choose(NextStepResult step)
            {
                Checklist.Cast<DefineNextStepsItem>().Single(item => item.RelatedEnumResult == step).Options.First().IsChecked = true;
            }
        }

        private class Settings : CertificateBaseSettings
        {
        }

        private class CreateCertificate : CreateCertificateBaseActivity
        {
            public CreateCertificate(ICustomerReportFileHandler files) : base(files, new Settings())
            {
            }
        }

        private class Dashboard : CertificateReportBaseActivity
        {
            public Dashboard(ReportBaseExecutable workflow, Dsm dsm) : base(workflow, dsm.Core, dsm.DsmService, dsm.Arm)
            {
            }

            /// <summary>
            /// The rights node the dashboard checks; the test that writes False under Certificate
            /// expects HasNoUserRights.
            /// </summary>
            protected override string UserRightsNode => "DRM/Rights/Certificate";

            /// <summary>
            /// The serial number comes from the Dsm class rather than from a connected device.
            /// </summary>
            protected override Task<string> GetDeviceSerialNumberAsync(CancellationToken cancellationToken) => Task.FromResult(Dsm.SerialNumber);
        }

        /// <summary>
        /// Wires the test workflows, the report file handler and the two activity types into the
        /// base executable; the as-found results and the workflow control are both read through a
        /// Certificate wrapper around the given customer report.
        /// </summary>
        private class CertificateService : CertificateReportBaseExecutable
        {
            private readonly Dsm _dsm;
            private Dashboard _dashboard;

            public CertificateService(IRecordService recordService, IActivityFactory activityFactory, ICertificateAsFoundTestBaseWorkflow asFound, ICertificateAsLeftTestBaseWorkflow asLeft, ICustomerReportFileHandler files, Dsm dsm)
                : base(recordService, activityFactory, asFound, asLeft, files)
            {
                _dsm = dsm;
            }

            public TypeOfWorkflowControl WorkflowControl { get; set; }

            public override string Name => "Certificate report";

            protected override TypeOfReport TypeOfReport => TypeOfReport.MassComparatorCertificate;

            /// <summary>
            /// The dashboard is created on first read and the same instance is returned on every
            /// later read.
            /// </summary>
            protected override IActivity CertificateReportActivity => _dashboard ?? (_dashboard = new Dashboard(this, _dsm));

            protected override Type CreateCertificateActivityType => typeof(CreateCertificate);

            protected override string CreateCertificateSectionTitle => "Create certificate";

            protected override Type DefineNextStepsActivityType => typeof(NextSteps);

            protected override string DefineNextStepsSectionTitle => "Define next steps";

            protected override Dictionary<object, ExecutorResult> GetAsFoundResults(ICustomerReport customerReport) => new Certificate(customerReport).GetAsFoundResults();

            protected override TypeOfWorkflowControl GetWorkflowControl(ICustomerReport customerReport) => new Certificate(customerReport).GetWorkflowControl();
        }

        private readonly Dsm _dsm = new Dsm();
        private readonly RecordServiceSpy _records = new RecordServiceSpy();
        private readonly Activities _activities = new Activities();
        private readonly CertificateFiles _files;
        private readonly AsFound _asFound;
        private readonly AsLeft _asLeft;
        private readonly CertificateService _report;

        public CertificateWorkflowTests()
        {
            _files = new CertificateFiles(_dsm.Core, _dsm.Arm);
            // Removes any report file already on disk, so a test starts without a suspended report
            // unless it creates one itself.
            _files.DeleteFile(TypeOfReport.MassComparatorCertificate);
            // Only NextSteps and CreateCertificate get factories here; the tests reach them
            // through the item names NextSteps and CreateCertificate.
            _activities.Add<NextSteps>(() => new NextSteps(_records, _files)).Add<CreateCertificate>(() => new CreateCertificate(_files));
            _asFound = new AsFound(new TestChapters(_activities, true, typeof(Eccentricity), typeof(Linearity)));
            // The as-left chapter puts Adjustment before the two tests and has no certificate
            // question.
            _asLeft = new AsLeft(new TestChapters(_activities, false, typeof(Adjustment), typeof(Eccentricity), typeof(Linearity)));
            _report = new CertificateService(_records, _activities, _asFound, _asLeft, _files, _dsm);
        }

        /// <summary>
        /// Last matters because Eccentricity and Linearity appear in both the as-found and as-left
        /// chapters; the item of the newest chapter is chosen.
        /// </summary>
        private IWorkflowItem Item(string name) => _report.Chapters.SelectMany(c => c.Items).Last(i => i.Name == name);

        /// <summary>
        /// Asserts that the item may start, then starts it, initializes and activates the current
        /// activity; the cast throws if the item opened another activity type.
        /// </summary>
        private async Task<T> StartAsync<T>(string name) where T : IActivity
        {
            var item = Item(name);
            Assert.True(_report.CanStartItem(item), name);
            _report.StartItem(item);
            var activity = (T)_report.CurrentActivity;
            await activity.InitializeAsync();
            await activity.ActivateAsync();
            return activity;
        }

        /// <summary>
        /// The optional report entry goes to Complete together with the result; this is how a test
        /// writes a workflow control or tool info into the report.
        /// </summary>
        private async Task RunAsync(string name, ExecutorResult result, ICustomerReportItem reportEntry = null)
        {
            (await StartAsync<Step>(name)).Complete(result, reportEntry);
        }

        /// <summary>
        /// With Finish chosen and no option set, Finish throws InvalidOperationException, so
        /// callers that choose Finish must pass an option.
        /// </summary>
        private async Task ChooseAsync(NextStepResult step, FinishTestOption option = FinishTestOption.None)
        {
            var nextSteps = await StartAsync<NextSteps>("NextSteps");
            nextSteps.Choose(step);
            nextSteps.FinishOption = option;
            await nextSteps.Finish();
        }

        /// <summary>
        /// The as found test writes the given workflow control (a device part's finding), fails, and
        /// the technician chooses to continue.
        /// </summary>
        private async Task ContinueAfterAsFoundControlAsync(TypeOfWorkflowControl control)
        {
            await _report.InitializeAsync();
            ((CertificateWorkflowItem)_report.Chapters[0].Items[0]).NoCommand.Execute();
            // The control travels as a WorkflowControl section in the failed test's report entry,
            // where the report reads it after next steps are chosen.
            await RunAsync("Eccentricity", ExecutorResult.Failed, new CustomerReportFunctions.CustomerReportItems.Section(TypeOfControl.WorkflowControl.ToString(), control.ToString()));
            await ChooseAsync(NextStepResult.Continue);
        }

        [Fact]
        public async Task ServiceRunsFromTheAsFoundTestToTheCertificate()
        {
            await _report.InitializeAsync();
            // The dashboard is initialized by hand; at this point only the as-found chapter
            // exists.
            await _report.CurrentActivity.InitializeAsync();
            Assert.Equal(new[] { _asFound.Name }, _report.Chapters.Select(c => c.Name));
            ((CertificateWorkflowItem)_report.Chapters[0].Items[0]).NoCommand.Execute();

            await RunAsync("Eccentricity", ExecutorResult.Failed);
            await RunAsync("Linearity", ExecutorResult.Passed);
            // Running the last as-found test adds the define next steps chapter.
            Assert.Equal("Define next steps", _report.Chapters.Last().Name);

            await ChooseAsync(NextStepResult.Continue);
            // Choosing Continue closes the as-found chapter, so its tests can no longer start.
            Assert.False(_report.Chapters.First().IsOpen);
            Assert.False(_report.CanStartItem(_report.Chapters.First().Items[1]));

            // The adjustment's report entry is a tool info data control, the same section that
            // CertificateReportTests adds with AddToolInfo.
            await RunAsync("Adjustment", ExecutorResult.Passed, new CustomerReportFunctions.CustomerReportItems.Section(TypeOfControl.DataControl.ToString(), TypeOfDataControl.ToolInfo.ToString()));
            await RunAsync("Eccentricity", ExecutorResult.Passed);
            // Create certificate is still not offered while an as-left test is left to run.
            Assert.DoesNotContain("Create certificate", _report.Chapters.Select(c => c.Name));
            // A failing as-left test still leads on to the certificate.
            await RunAsync("Linearity", ExecutorResult.Failed);

            var createCertificate = await StartAsync<CreateCertificate>("CreateCertificate");
            createCertificate.Settings.Remarks = "Leveled";
            // Two ProceedAsync calls take the activity through to writing; after them, the
            // certificate holds the remark and has been uploaded once.
            await createCertificate.ProceedAsync();
            await createCertificate.ProceedAsync();

            Assert.Equal(new[] { _asFound.Name, "Define next steps", "As left test", "Create certificate" }, _report.Chapters.Select(c => c.Name));
            Assert.Empty(_report.UpcomingChapters);
            Assert.True(_report.CanFinish);
            Assert.Equal(new[] { _files.ReportPath }, _dsm.Uploads);
            var certificate = File.ReadAllText(_files.ReportPath);
            Assert.Contains("Leveled", certificate);

            ((WorkflowExecutableActivity)_report.CurrentActivity).Finish();
            Assert.Equal(ExecutorResult.Passed, _report.Result);
            // Finishing the whole report with Passed removes the bin file; the suspended case
            // below keeps it.
            Assert.False(File.Exists(_files.BinPath));
        }

        [Fact]
        public async Task PerformedCertificateEndsTheAsFoundTestAtOnce()
        {
            await _report.InitializeAsync();
            var certificate = (CertificateWorkflowItem)_report.Chapters[0].Items[0];
            // Until the certificate question is answered, the as-found tests cannot start.
            Assert.False(_report.CanStartItem(Item("Eccentricity")));

            // Yes lets the as-found test finish at once, keeps its tests closed and adds next
            // steps.
            certificate.YesCommand.Execute();

            Assert.True(_asFound.CanFinish);
            Assert.False(_report.CanStartItem(Item("Eccentricity")));
            Assert.Equal("Define next steps", _report.Chapters.Last().Name);
            // The as-found workflow rejects a certificate item whose chapter is not its own.
            Assert.Throws<InvalidOperationException>(() => _asFound.CanStartItem(new CertificateWorkflowItem(new Chapter())));
        }

        [Fact]
        public async Task ServiceStickerSuspendsTheReportAndKeepsItsFile()
        {
            await ContinueAfterAsFoundControlAsync(TypeOfWorkflowControl.ServiceStickerIsPresent);

            Assert.True(_report.IsSuspended);
            Assert.True(_report.CanFinish);
            Assert.DoesNotContain("As left test", _report.Chapters.Select(c => c.Name));
            ((WorkflowExecutableActivity)_report.CurrentActivity).Finish();
            // Unlike a passed report, a suspended one leaves its bin file on disk.
            Assert.True(File.Exists(_files.BinPath));
        }

        [Fact]
        public async Task DeviceOutOfServiceGoesStraightToTheCertificate()
        {
            // An out-of-service device skips the as-left test: its chapter is added but closed,
            // and the certificate item can start at once.
            await ContinueAfterAsFoundControlAsync(TypeOfWorkflowControl.DeviceOutOfService);

            Assert.Equal("Create certificate", _report.Chapters.Last().Name);
            Assert.False(_report.Chapters.Single(c => c.Name == "As left test").IsOpen);
            Assert.False(_report.CanStartItem(Item("Adjustment")));
            Assert.True(_report.CanStartItem(Item("CreateCertificate")));
        }

        [Fact]
        public async Task SuspendedReportResumesAfterItsAsFoundTest()
        {
            // Writes a report file before InitializeAsync: a warning row and a failed eccentricity
            // section.
            _files.CreateFile(TypeOfReport.MassComparatorCertificate);
            _files.AddDataToFile(new CustomerReportFunctions.CustomerReportItems.Section(TypeOfControl.InfoTableRow.ToString(), TypeOfWorkflowControl.WarningControl.ToString()));
            _files.AddDataToFile(new CustomerReportFunctions.CustomerReportItems.Section("Eccentricity", "Eccentricity", ExecutorResult.Fail.ToString()));

            await _report.InitializeAsync();

            Assert.Equal(new[] { _asFound.Name, "Define next steps", "As left test" }, _report.Chapters.Select(c => c.Name));
            // Linearity, which is absent from the file, comes back NA.
            Assert.Equal(new[] { ExecutorResult.Fail, ExecutorResult.NA }, _report.Chapters[0].Items.Select(i => i.Result).ToArray());
            // The define next steps chapter is taken as already passed, so the as-left chapter
            // opens with Adjustment ready to start.
            Assert.Equal(ExecutorResult.Passed, _report.Chapters[1].Items.Single().Result);
            Assert.True(_report.CanStartItem(Item("Adjustment")));
            // Only the certificate chapter remains upcoming.
            Assert.Equal(new[] { "CreateCertificate" }, _report.UpcomingChapters);
        }

        [Fact]
        public async Task DeviceUnknownToDsmOrNotConnectedEndsTheReport()
        {
            await _report.InitializeAsync();
            // With the core only Ready, the dashboard refuses to initialize.
            _dsm.CoreState = CoreState.Ready;
            await Assert.ThrowsAsync<ConnectionRequiredException>(() => _report.CurrentActivity.InitializeAsync());

            _dsm.CoreState = CoreState.Connected;
            // Once the core is connected but lists no devices and denies Certificate rights, the
            // dashboard initializes, sets both flags, and lets the report finish without any
            // chapter.
            _dsm.DevicesInDsm = new IDsmDevice[0];
            _dsm.Rights = "<DRM><Rights><Certificate>False</Certificate></Rights></DRM>";
            await _report.CurrentActivity.InitializeAsync();

            var dashboard = (CertificateReportBaseActivity)_report.CurrentActivity;
            Assert.True(dashboard.DeviceNotInDsm);
            Assert.True(dashboard.HasNoUserRights);
            Assert.True(_report.CanFinish);
            Assert.Empty(_report.Chapters);
            Assert.Equal(_asFound.Name, _report.UpcomingChapters.First());
        }

        [Fact]
        public async Task NextStepsAreChosenOneAtATimeAndFinishNeedsAnOption()
        {
            await _report.InitializeAsync();
            // Made straight from the factory rather than through an item, so the checklist is
            // checked on its own.
            var nextSteps = (NextSteps)_activities.CreateActivity(typeof(NextSteps));
            await nextSteps.InitializeAsync();
            await nextSteps.ActivateAsync();

            Assert.Equal(new[] { Properties.WorkflowBaseText.Suspend, Properties.WorkflowBaseText.Continue, Calralio.Properties.Text.Finish }, nextSteps.Checklist.Select(item => item.Text));
            nextSteps.Choose(NextStepResult.Suspend);
            // Choosing Finish after Suspend unticks Suspend, leaving one checked item.
            nextSteps.Choose(NextStepResult.Finish);
            Assert.Single(nextSteps.Checklist.Where(item => item.Options[0].IsChecked));
            Assert.Equal(ChecklistActivityState.Prepared, nextSteps.State);
            // The activity stays Prepared, and with Finish chosen but no finish option set, Finish
            // throws.
            await Assert.ThrowsAsync<InvalidOperationException>(() => nextSteps.Finish());

            nextSteps.FinishOption = FinishTestOption.AsLeftTest;
            await nextSteps.Finish();

            // Finish wrote a FinishReport workflow control whose first child carries the chosen
            // option.
            var control = new Certificate(_files.GetActCustomerReport()).GetWorkflowControlDetails();
            Assert.Equal(TypeOfWorkflowControl.FinishReport.ToString(), control.getTitle());
            Assert.Equal(FinishTestOption.AsLeftTest.ToString(), control.getChild(0).getTitle());
        }

        [Fact]
        public void CertificateSettingsAcceptOnlyValidEntries()
        {
            var settings = new Settings();
            settings.Reset();
            var inAYear = DateTime.Today.AddYears(1);
            // After Reset, the next service date is the last day of the month one year ahead, in
            // yyyy-MM-dd form, and nothing counts as modified.
            Assert.Equal(new DateTime(inAYear.Year, inAYear.Month, DateTime.DaysInMonth(inAYear.Year, inAYear.Month)).ToString("yyyy-MM-dd"), settings.NextServiceDate);
            Assert.False(settings.HasModifications);

            // A date typed with one-digit month and day is stored zero-padded.
            settings.NextServiceDate = "2099-1-5";
            Assert.Equal("2099-01-05", settings.NextServiceDate);
            // Today is refused, so the date must lie after today; text that is not a date and a
            // weight set number of 31 characters throw as well.
            Assert.Throws<ArgumentException>(() => settings.NextServiceDate = DateTime.Today.ToString("yyyy-MM-dd"));
            Assert.Throws<ArgumentException>(() => settings.NextServiceDate = "soon");
            Assert.Throws<ArgumentException>(() => settings.WeightSetNo = new string('1', 31));
            // An unreadable issue date is stored as empty instead of throwing, yet it still counts
            // as a modification.
            settings.DateOfIssue = "not a date";
            Assert.Equal("", settings.DateOfIssue);
            Assert.True(settings.HasModifications);
        }
    }
}
