/*
 * Runs a WorkflowPro maintenance from start to end and checks the certificate item logic of a
 * chapter. The maintenance has three chapters: preparation, an inspection checklist and report
 * creation. Their activities come from the Activities factory. StartAsync starts an item by its
 * flat index across all chapters and brings its activity up; a later item cannot start before the
 * earlier ones are done. MaintenanceReport builds the final report from the collected bin data: a
 * title, the inspection table, a chapter summary and the remarks. The first test parses the
 * exported XML to check each of these. The other tests cover a missing report right and how an
 * accepted certificate changes which later items can start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Tests;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.Preparation;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.StdChecklistReportActivity;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdDashboard;
using Xunit;

namespace PRIRONOR.Calralio.WorkflowBase.Tests
{
    /// <summary>
    /// A WorkflowPro maintenance: preparation, inspection checklist and report chapters, written to
    /// the bin file step by step and assembled into the final report at the end.
    /// </summary>
    public class WorkflowProTests
    {
        /// <summary>
        /// Created in the Started state, with the checklist tests' items and options.
        /// </summary>
        private class Inspection : ChecklistReportActivity
        {
            /// <summary>
            /// Cached for the same reason as in VisualInspection: a tick must land on the items the
            /// activity holds.
            /// </summary>
            private readonly IChecklistItem[] _items = ChecklistTests.Items();

            public Inspection(IRecordService records) : base(ChecklistActivityState.Started, records)
            {
            }

            public override string Name => "Inspection";

            public override IEnumerable<IChecklistItem> Checklist => _items;

            public override IEnumerable<IChecklistItemOption> ChecklistOptions => ChecklistTests.Options();
        }

        private class MaintenanceWorkflow : WorkflowBasePro
        {
            /// <summary>
            /// One media instruction, then the three chapters in the order they run. The media
            /// manager reports every document as available, and the test expects the media list to
            /// be visible.
            /// </summary>
            public MaintenanceWorkflow(IActivityFactory activityFactory, IMediaManager mediaManager) : base("Maintenance", activityFactory, mediaManager)
            {
                AddMediaInstruction("Service manual", "ServiceManualDocumentNumber");
                AddChapter(new StdPreparationChapter("Preparation", activityFactory, this, "Prepare the service"));
                AddChapter(new SingleActivityChapter("Inspection", activityFactory, this, typeof(Inspection), "Inspection"));
                AddChapter(new StdCreateReportChapter("Report", activityFactory, this, "Create report"));
            }
        }

        private class MaintenanceReport : WorkflowProCustomerReportCreator
        {
            public MaintenanceReport(ICore core, DSM.Arm.V1.IArmService armService) : base(core, armService)
            {
            }

            public override Task<ICustomerReport> AssembleFinalReport(TypeOfReport reportType, ICustomerReport collectedBinData, ICustomerReport finalReport)
            {
                // Main content of the collected bin data. The helpers below read from it and add
                // to finalReport; both are passed by ref.
                var content = getBinMainContentItem(collectedBinData);
                FinalReportHelper.addReportTitleSectionToFirstPage(reportType, ref finalReport, "Maintenance report");
                // The inspection's bin section is looked up by an id prefix built from its section
                // type and activity type name.
                var inspection = BinReportReader.GetLastBinSelectionWithIDStartsWith(
                    BinSection.GetBinSectionIDStartString(BinSectionType.ChecklistReportActivity, typeof(Inspection).ToString(), ""), content);
                // Adds a section with one two-column checklist table, whose rows the test expects
                // as "Housing undamaged|OK" and "Cable undamaged|Not OK".
                FinalReportHelper.addSectionWithOneTableToMainContent(ref content, ref finalReport, "Inspection", "Inspection", null, NamedTableType.TwoColumnChecklistTable, inspection);
                // The two chapter names are paired with chapter bin ids built from chapter type
                // and name. The test expects a single summary row holding Passed for the
                // preparation and Failed for the inspection.
                FinalReportHelper.addSectionSummaryToMainPage(NamedTableType.TwoColumnTable, ref content, ref finalReport,
                    new List<string> { "Preparation", "Inspection" },
                    new List<string>
                    {
                        BinSection.GetBinSectionID(BinSectionType.ChapterBasePro, typeof(StdPreparationChapter), "Preparation"),
                        BinSection.GetBinSectionID(BinSectionType.ChapterBasePro, typeof(SingleActivityChapter), "Inspection"),
                    });
                FinalReportHelper.addSectionRemarksToMainPage(ref content, ref finalReport);
                return Task.FromResult(finalReport);
            }
        }

        /// <summary>
        /// Takes its core and arm service from the Dsm and sets the workflow, the file handler and
        /// the standard dashboard.
        /// </summary>
        private class Maintenance : WorkflowBaseProReportExecutable
        {
            public Maintenance(Dsm dsm, IRecordService records, IActivityFactory activityFactory, IMediaManager mediaManager, IWorkflowProCustomerReportFileHandler files)
                : base("Maintenance", dsm.Core, dsm.Arm, records, activityFactory)
            {
                Workflow = new MaintenanceWorkflow(activityFactory, mediaManager);
                CustomerReportFileHandler = files;
                DashBoard = new StdWorkflowDashboardActivity(this);
            }

            /// <summary>
            /// Ties report creation to the DRM/Rights/Report path of the rights XML. missingRight
            /// is the instruction shown when that right is absent.
            /// </summary>
            public void RequireReportRight(Instruction missingRight) => SetCreateReportUserRight("DRM/Rights/Report", missingRight);
        }

        private readonly Dsm _dsm = new Dsm();
        private readonly RecordServiceSpy _records = new RecordServiceSpy();
        private readonly Activities _activities = new Activities();
        private readonly WorkflowProCustomerReportFileHandler _files;
        private readonly Maintenance _maintenance;

        public WorkflowProTests()
        {
            // Registers the three activity types the chapters create; any other type would become
            // a plain Step.
            _activities.Add<PreparationActivity>(() => new PreparationActivity(_records)).Add<Inspection>(() => new Inspection(_records)).Add<CreateReportActivity>(() => new CreateReportActivity());
            // The handler gets the report type and the creator of the final report. ReportPath
            // expects the export file to be named after that same type.
            _files = new WorkflowProCustomerReportFileHandler(TypeOfReport.CytoDirectMaintenance, new MaintenanceReport(_dsm.Core, _dsm.Arm), _dsm.Core, _dsm.Arm);
            var media = Fake<IMediaManager>.Create(new Dictionary<string, Func<object[], object>> { { "IsDocumentAvailable", a => true } });
            _maintenance = new Maintenance(_dsm, _records, _activities, media, _files);
        }

        /// <summary>
        /// Both the upload log and the file parsed at the end are checked against this path.
        /// </summary>
        private string ReportPath => Path.Combine(TestEnvironment.AppData, @"Synerex Alnolor\LARS III\Export", TypeOfReport.CytoDirectMaintenance + ".xml");

        /// <summary>
        /// The index counts items across all chapters in order: 0 preparation, 1 inspection, 2
        /// create report. The method asserts the item can start (naming it if not), starts it,
        /// casts the current activity to T, then initializes and activates it.
        /// </summary>
        private async Task<T> StartAsync<T>(int index) where T : Activity.IActivity
        {
            var item = _maintenance.Chapters.SelectMany(c => c.Items).ElementAt(index);
            Assert.True(_maintenance.CanStartItem(item), item.Name);
            _maintenance.StartItem(item);
            var activity = (T)_maintenance.CurrentActivity;
            await activity.InitializeAsync();
            await activity.ActivateAsync();
            return activity;
        }

        [Fact]
        public async Task MaintenanceRunsItsChaptersAndWritesItsReport()
        {
            // After initializing, the media list is visible and the inspection item is still
            // locked.
            await _maintenance.InitializeAsync();
            Assert.True(_maintenance.IsMediaItemsListVisible);
            Assert.False(_maintenance.CanStartItem(_maintenance.Chapters[1].Items[0]));

            var preparation = await StartAsync<PreparationActivity>(0);
            Assert.Equal(WorkflowBase.Properties.WorkflowBaseText.PreparationInstruction, preparation.Instruction().Text);
            Assert.Equal(WorkflowBase.Properties.WorkflowBaseText.TalkToCustomerIfThereAreProblems, preparation.Checklist.First().Text);
            await preparation.Finish();
            // Finishing the preparation finalizes its chapter; without that, the next StartAsync
            // would fail its CanStartItem check.
            Assert.True(((ChapterBasePro)_maintenance.Chapters[0]).IsFinalized);

            var inspection = await StartAsync<Inspection>(1);
            inspection.Checklist.First().Options[0].IsChecked = true;
            inspection.Checklist.Last().Options[1].IsChecked = true;
            await inspection.Finish();

            var report = await StartAsync<CreateReportActivity>(2);
            Assert.Equal("Create report", report.Name);
            report.Remark = "Cable replaced";
            // Two calls, as with the record step; the report is uploaded by the time the workflow
            // can finish.
            await report.ProceedAsync();
            await report.ProceedAsync();

            Assert.True(_maintenance.CanFinish);
            // Exactly one upload, of the exported XML.
            Assert.Equal(new[] { ReportPath }, _dsm.Uploads);
            var final = XDocument.Parse(File.ReadAllText(ReportPath)).Root;
            Assert.Equal("RootReport", (string)final.Attribute("ReportType"));
            Assert.Equal(new[] { "Housing undamaged|OK", "Cable undamaged|Not OK" },
                final.Descendants("TwoColumnChecklistTableRow").Select(r => (string)r.Attribute("Column1") + "|" + (string)r.Attribute("Column2")));
            Assert.Equal(new[] { ExecutorResult.Passed.ToString(), ExecutorResult.Failed.ToString() },
                final.Descendants("TwoColumnRow").Select(r => new[] { (string)r.Attribute("Column1"), (string)r.Attribute("Column2") }).Single());
            // The report step's remark appears as a one-column remarks row.
            Assert.Contains(final.Descendants("OneColumnNoGridRow"), r => (string)r.Attribute("Column1") == "Cable replaced");
        }

        [Fact]
        public async Task WithoutTheReportRightTheWorkflowEndsAndNoReportIsMade()
        {
            var missingRight = new Instruction("Ask for the report right");
            // Registered before InitializeAsync. After it, the workflow can finish at once, shows
            // missingRight itself and offers Cancel.
            _maintenance.RequireReportRight(missingRight);

            await _maintenance.InitializeAsync();

            Assert.True(_maintenance.CanFinish);
            Assert.Same(missingRight, _maintenance.WorkflowInstruction);
            Assert.Equal(Calralio.Properties.Text.Cancel, _maintenance.ProceedLabel);
            // With no chapter run, asking the handler for the report throws, and nothing is
            // uploaded.
            await Assert.ThrowsAsync<InvalidOperationException>(() => _files.CreateDefReportXmlAsync());
            Assert.Empty(_dsm.Uploads);
        }

        private class CertificateChapter : ChapterBasePro
        {
            /// <summary>
            /// Items in order: Leveling, the certificate question, Calibration and Linearity, each
            /// added as mandatory. The test shows that once the certificate is accepted, items[2]
            /// (Calibration) cannot start and is no longer mandatory.
            /// </summary>
            public CertificateChapter(IActivityFactory activityFactory, IWorkflowBaseProHandle workflow) : base("Calibration", activityFactory, workflow)
            {
                AddActivityWorkflowItem(typeof(Leveling), true);
                AddCertificateWorkflowItem();
                AddActivityWorkflowItem(typeof(Calibration), true);
                AddActivityWorkflowItem(typeof(Linearity), true);
                // The last test is always run, certificate or not.
                ExcludeActivityWorkflowItemFromTheCertificate(1);
            }
        }

        /// <summary>
        /// Plain marker types with no creator, so Activities builds a Step named after each of
        /// them.
        /// </summary>
        private class Leveling { }
        private class Calibration { }
        private class Linearity { }

        private class CalibrationWorkflow : WorkflowBasePro
        {
            /// <summary>
            /// Built without a media manager.
            /// </summary>
            public CalibrationWorkflow(IActivityFactory activityFactory) : base("Calibration", activityFactory, null)
            {
                AddChapter(new CertificateChapter(activityFactory, this));
            }
        }

        [Fact]
        public void PerformedCertificateCoversTheStepsAfterIt()
        {
            // Built without an executable, on the shared Activities factory.
            var workflow = new CalibrationWorkflow(_activities);
            var chapter = (ChapterBasePro)workflow.Chapters.Single();
            var items = chapter.Items;
            // UpdateIsNext returns false while the chapter is unfinished; only the call after
            // Linearity returns true.
            Assert.False(workflow.UpdateIsNext());
            Assert.True(items[0].IsNext);

            ((Step)((ActivityWorkflowItem)items[0]).CreateActivity()).Complete(ExecutorResult.Passed);
            // These Steps get no file handler, so completing Leveling writes nothing and only sets
            // the result and raises Completed.
            Assert.False(workflow.UpdateIsNext());
            Assert.True(workflow.CanStartItem(items[1]));
            ((CertificateWorkflowItem)items[1]).YesCommand.Execute();
            Assert.False(workflow.UpdateIsNext());

            // Accepting the certificate skips Calibration: it cannot start, and Linearity becomes
            // next.
            Assert.False(workflow.CanStartItem(items[2]));
            Assert.True(items[3].IsNext);
            Assert.True(workflow.CanStartItem(items[3]));
            ((Step)((ActivityWorkflowItem)items[3]).CreateActivity()).Complete(ExecutorResult.Passed);
            // Completing Linearity finalizes the chapter without Calibration ever running.
            Assert.True(workflow.UpdateIsNext());
            Assert.True(chapter.IsFinalized);
            Assert.False(items[2].IsMandatory);
        }
    }
}
