/*
 * Tests checklist activities against a real certificate file handler and a recording spy. Each
 * test builds an activity and drives it through InitializeAsync and ActivateAsync, sometimes
 * StartAsync too, then ticks options and calls Finish. It then checks the result, the records the
 * spy kept and the entries added to the customer report. The constructor creates a SmartCheck
 * report first, so every test starts from the same report. LastReportEntry and Rows turn that
 * report's content into plain strings for the assertions. Options and Items are also reused by
 * WorkflowProTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Tests;
using PRIRONOR.Calralio.WorkflowBase.Checklist;
using PRIRONOR.Calralio.WorkflowBase.MultipleChecklist;
using Xunit;

namespace PRIRONOR.Calralio.WorkflowBase.Tests
{
    /// <summary>
    /// Checklist steps of a service workflow: answered, recorded and entered in the customer report.
    /// </summary>
    public class ChecklistTests
    {
        /// <summary>
        /// Builds a fresh pair of options on each call, so every item gets its own option objects.
        /// Index 0 means Passed and index 1 means Failed, which the tests rely on when they tick
        /// Options[0] or Options[1].
        /// </summary>
        internal static IChecklistItemOption[] Options() => new IChecklistItemOption[]
        {
            new ChecklistItemOption { Name = "OK", RelatedResult = ExecutorResult.Passed },
            new ChecklistItemOption { Name = "Not OK", RelatedResult = ExecutorResult.Failed },
        };

        /// <summary>
        /// Two items, each with its own options. The tests expect their texts as the first report
        /// column, in this order.
        /// </summary>
        internal static IChecklistItem[] Items() => new IChecklistItem[]
        {
            new ChecklistItem("1", "Housing", "Housing undamaged", Options()),
            new ChecklistItem("2", "Cable", "Cable undamaged", Options()),
        };

        /// <summary>
        /// The base constructor gets the initial state, the record service, the file handler and
        /// four strings. The test expects the first two strings back as the report section's id and
        /// title.
        /// </summary>
        private class VisualInspection : WorkflowChecklistBaseActivity
        {
            /// <summary>
            /// Kept in a field so that Checklist returns the same item instances on every read.
            /// Items() builds new objects on each call, so without the field a tick made through
            /// inspection.Checklist would land on a copy.
            /// </summary>
            private readonly IChecklistItem[] _items = Items();

            public VisualInspection(ChecklistActivityState state, IRecordService records, ICustomerReportFileHandler files)
                : base(state, records, files, "VisualInspection", "Visual inspection", "Result", "Check")
            {
            }

            public override string Name => "Visual inspection";

            public override IEnumerable<IChecklistItem> Checklist => _items;

            /// <summary>
            /// Unlike Checklist, this returns a new option array on each read.
            /// </summary>
            public override IEnumerable<IChecklistItemOption> ChecklistOptions => Options();
        }

        /// <summary>
        /// Two sections with one item each, and both item ids are "1". The multiple-checklist test
        /// still expects one report table per section.
        /// </summary>
        private class Sections : IMultipleBaseChecklist
        {
            public IEnumerable<IChecklistItems> ChecklistList { get; } = new[]
            {
                new ChecklistItems { TitleNameKey = "Pan", Options = Options(), Checklist = new[] { new ChecklistItem("1", "Pan", "Pan clean", Options()) } },
                new ChecklistItems { TitleNameKey = "Display", Options = Options(), Checklist = new[] { new ChecklistItem("1", "Glass", "Glass clean", Options()) } },
            };
        }

        /// <summary>
        /// Gets no initial state, unlike VisualInspection. It supplies its section id and title
        /// through overrides.
        /// </summary>
        private class Cleaning : WorkflowMultipleChecklistBaseActivity
        {
            public Cleaning(IRecordService records, ICustomerReportFileHandler files) : base(new Sections(), records, files)
            {
            }

            public override string Name => "Cleaning";

            protected override string SectionId => "Cleaning";

            protected override string SectionTitle => "Cleaning";
        }

        /// <summary>
        /// xUnit creates the test class once per test, so each test gets a new Dsm, spy and
        /// handler.
        /// </summary>
        private readonly Dsm _dsm = new Dsm();
        private readonly RecordServiceSpy _records = new RecordServiceSpy();
        private readonly CertificateFiles _files;

        public ChecklistTests()
        {
            // The handler is built on the Dsm's core and arm service. CreateFile sets up the
            // SmartCheck report, whose content child starts with 2 children, as the no-handler
            // test shows.
            _files = new CertificateFiles(_dsm.Core, _dsm.Arm);
            _files.CreateFile(TypeOfReport.SmartCheckReport);
        }

        private ICustomerReportItem LastReportEntry()
        {
            // Child 2 of the report is taken as its content. The entry the tests read is the child
            // before the last one (index count - 2).
            var content = _files.GetActCustomerReport().getChild(2);
            return content.getChild(content.getNoOfChildren() - 2);
        }

        /// <summary>
        /// Skips child 0, treated as the header, and returns one array of cell values per remaining
        /// row. For example, a header plus two rows of two cells gives [[a,b],[c,d]], and a header
        /// alone gives an empty array.
        /// </summary>
        private static string[][] Rows(ICustomerReportItem table) =>
            Enumerable.Range(1, table.getNoOfChildren() - 1).Select(r => table.getChild(r))
                .Select(row => Enumerable.Range(0, row.getNoOfChildren()).Select(c => row.getChild(c).getValue()).ToArray()).ToArray();

        [Fact]
        public async Task ChecklistStepIsAnsweredAndRecorded()
        {
            // The lifecycle calls run in this order before any option is ticked.
            var inspection = new VisualInspection(ChecklistActivityState.WaitForRun, _records, _files);
            await inspection.InitializeAsync();
            await inspection.ActivateAsync();
            await inspection.StartAsync();

            inspection.Checklist.First().Options[0].IsChecked = true;
            // With only one of the two items answered, the activity must not yet be ReadyToFinish.
            Assert.NotEqual(ChecklistActivityState.ReadyToFinish, inspection.State);
            inspection.Checklist.Last().Options[1].IsChecked = true;
            // The quotes and the ampersand let the test check that the remark is written as XML
            // entities.
            inspection.Remark = "Cable \"kinked\" & taped";
            await inspection.Finish();

            // A single Not OK answer, whose RelatedResult is Failed, makes the whole step Failed
            // even though the other item is OK.
            Assert.Equal(ExecutorResult.Failed, inspection.Result);
            Assert.Single(_records.Records);
            var section = LastReportEntry();
            // The section value is the step result's enum name.
            Assert.Equal(new[] { "VisualInspection", "Visual inspection", ExecutorResult.Failed.ToString() }, new[] { section.getItemId(), section.getTitle(), section.getValue() });
            // Child 0 is the answers table: one row per item in item order, holding the item text
            // and the name of the ticked option.
            Assert.Equal(new[] { new[] { "Housing undamaged", "OK" }, new[] { "Cable undamaged", "Not OK" } }, Rows(section.getChild(0)));
            // Child 1 is a one-row table whose last cell holds the remark, with " escaped to
            // &quot; and & to &amp;.
            Assert.Equal("Cable &quot;kinked&quot; &amp; taped", Rows(section.getChild(1)).Single().Last());
        }

        [Fact]
        public void ChecklistStepStartsOnlyInARunState()
        {
            // Both checks happen inside the constructor, before any async call: Finished is
            // refused as a start state, and a null record service is refused as well.
            Assert.Throws<InvalidOperationException>(() => new VisualInspection(ChecklistActivityState.Finished, _records, _files));
            Assert.Throws<ArgumentNullException>(() => new VisualInspection(ChecklistActivityState.WaitForRun, null, _files));
        }

        [Fact]
        public async Task StepWithoutAFileHandlerIsOnlyRecorded()
        {
            // WaitForRerun is also accepted as a start state, and StartAsync is skipped here. With
            // a null file handler the test expects no report entry.
            var inspection = new VisualInspection(ChecklistActivityState.WaitForRerun, _records, null);
            await inspection.InitializeAsync();
            await inspection.ActivateAsync();
            foreach (var item in inspection.Checklist)
            {
                // Option 0 maps to Passed, so every item passing gives a Passed result.
                item.Options[0].IsChecked = true;
            }

            await inspection.Finish();

            Assert.Equal(ExecutorResult.Passed, inspection.Result);
            Assert.Single(_records.Records);
            // The content still has its baseline 2 children, so the step made its record but wrote
            // nothing to the report.
            Assert.Equal(2, _files.GetActCustomerReport().getChild(2).getNoOfChildren());
        }

        [Fact]
        public async Task MultipleChecklistEntersOneTablePerChecklist()
        {
            var cleaning = new Cleaning(_records, _files);
            await cleaning.InitializeAsync();
            await cleaning.ActivateAsync();
            foreach (var checklist in cleaning.ChecklistList)
            {
                // Each section holds exactly one item; Single would throw if it held more.
                checklist.Checklist.Single().Options[0].IsChecked = true;
            }

            await cleaning.Finish();

            var section = LastReportEntry();
            Assert.Equal(ExecutorResult.Passed.ToString(), section.getValue());
            // Three children: one table for each of the two checklists, then the remark table.
            Assert.Equal(3, section.getNoOfChildren());
            Assert.Equal(new[] { "Glass clean", "OK" }, Rows(section.getChild(1)).Single());
            // No remark was set, so the remark cell holds the Na text.
            Assert.Equal(Calralio.Properties.Text.Na, Rows(section.getChild(2)).Single().Last());
        }
    }
}
