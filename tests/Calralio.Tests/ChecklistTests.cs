/*
 * Tests the single-list checklist activity and the multi-section checklist, using a door checklist
 * and a cleaning checklist that share the same options. Options returns new Passed, Failed and
 * NotAvailable options on each call, so every item owns its own option objects, and the tests set
 * their IsChecked flags directly. ChecklistTests drive a started DoorChecklist through answers,
 * remarks, finish, repeat and cancel. MultipleChecklistTests score two sections together and check
 * the record that RecordServiceSpy receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using Xunit;

namespace PRIRONOR.Calralio.Tests
{
    public class ChecklistTests
    {
        /// <summary>
        /// A new array of new option objects is built on each call, so checking an option in one
        /// item does not check it in another.
        /// </summary>
        internal static IChecklistItemOption[] Options()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Base:Passed", RelatedResult = ExecutorResult.Passed },
                new ChecklistItemOption { Name = "Base:Failed", RelatedResult = ExecutorResult.Failed },
                new ChecklistItemOption { Name = "Base:Na", RelatedResult = ExecutorResult.NotAvailable },
            };
        }

        internal class DoorChecklist : ChecklistActivity
        {
            /// <summary>
            /// Answer addresses items by index, with 0 for Seal and 1 for Glass.
            /// </summary>
            private readonly IChecklistItem[] _items =
            {
                new ChecklistItem("1", "Seal", "Door:Seal", Options()),
                new ChecklistItem("2", "Glass", "Door:Glass", Options()),
            };

            public DoorChecklist(ChecklistActivityState initialState, IRecordService recordService) : base(initialState, recordService)
            {
            }

            public override string Name => "Door";

            public override IEnumerable<IChecklistItem> Checklist => _items;

            /// <summary>
            /// The initializer runs once per instance, giving one option set that is separate from
            /// the items' own options.
            /// </summary>
            public override IEnumerable<IChecklistItemOption> ChecklistOptions { get; } = Options();

            /// <summary>
            /// The option index follows the order in Options: 0 is Passed, 1 is Failed and 2 is
            /// NotAvailable.
            /// </summary>
            public void Answer(int item, int option)
            {
                _items[item].Options[option].IsChecked = true;
            }
        }

        private class DoorChecklistViewModel : ChecklistActivityViewModel
        {
            public DoorChecklistViewModel(ChecklistActivity activity) : base(activity)
            {
            }

            public override Instruction Instruction => new Instruction("Check the door.");
        }

        /// <summary>
        /// Initializing, activating and starting in this order leaves the checklist in Started, as
        /// the first test asserts.
        /// </summary>
        private static async Task<DoorChecklist> StartedChecklist(RecordServiceSpy records)
        {
            var checklist = new DoorChecklist(ChecklistActivityState.AwaitingStart, records);
            await checklist.InitializeAsync();
            await checklist.ActivateAsync();
            await checklist.StartAsync();
            return checklist;
        }

        [Fact]
        public async Task ChecklistRunsToItsResultAndRecordsTheAnswers()
        {
            var records = new RecordServiceSpy();
            var checklist = await StartedChecklist(records);
            var viewModel = new DoorChecklistViewModel(checklist);
            bool completed = false;
            checklist.Completed += (s, e) => completed = true;

            Assert.Equal(ChecklistActivityState.Started, checklist.State);
            // With one of the two items answered the state stays Started, and the second answer
            // makes it ReadyToFinish.
            checklist.Answer(0, 0);
            Assert.Equal(ChecklistActivityState.Started, checklist.State);
            checklist.Answer(1, 1);
            Assert.Equal(ChecklistActivityState.ReadyToFinish, checklist.State);

            // The remark typed into the view model goes through to the activity.
            viewModel.Remark = "Seal replaced";
            Assert.Equal("Seal replaced", checklist.Remark);
            Assert.True(viewModel.ProceedCommand.CanExecute());

            await checklist.Finish();

            // One Failed answer next to a Passed one makes the whole result Failed.
            Assert.Equal(ExecutorResult.Failed, checklist.Result);
            Assert.Equal(ChecklistActivityState.Finished, checklist.State);
            Assert.True(completed);
            // One record call with one item is expected. That item lists each item key with its
            // chosen option, then the remark under Base:RemarksTitle.
            var result = (FormattedResult)records.Records.Single().Single();
            var rows = result.Items.OfType<ChecklistParameter>().Select(p => p.Key + "=" + p.Value).ToArray();
            Assert.Equal(new[] { "Door:Seal=Base:Passed", "Door:Glass=Base:Failed", "Base:RemarksTitle=Seal replaced" }, rows);
            Assert.Equal("Base:Results", result.Items.OfType<Title>().Single().Key);
        }

        [Fact]
        public async Task AllAnswersNotAvailableGiveNoInfoAndRepeatRecordsAndStartsAgain()
        {
            var records = new RecordServiceSpy();
            var checklist = await StartedChecklist(records);
            // When every answer is NotAvailable the result is NoInfo. Repeat writes the record and
            // brings the checklist back to Started without another StartAsync.
            checklist.Answer(0, 2);
            checklist.Answer(1, 2);

            checklist.Repeat();

            Assert.Equal(ExecutorResult.NoInfo, checklist.Result);
            Assert.Single(records.Records);
            Assert.Equal(ChecklistActivityState.Started, checklist.State);
        }

        [Fact]
        public async Task OutOfOrderCallsAndTooLongRemarksAreRefused()
        {
            var checklist = await StartedChecklist(new RecordServiceSpy());
            var viewModel = new DoorChecklistViewModel(checklist);

            // On a started checklist, Finish before all items are answered and a second StartAsync
            // both throw, and constructing a checklist in the Finished state throws as well.
            await Assert.ThrowsAsync<InvalidOperationException>(() => checklist.Finish());
            await Assert.ThrowsAsync<InvalidOperationException>(() => checklist.StartAsync());
            Assert.Throws<InvalidOperationException>(() => new DoorChecklist(ChecklistActivityState.Finished, new RecordServiceSpy()));

            // A refused remark stays in the view model as its error; the activity keeps the old one.
            viewModel.Remark = new string('x', 301);
            // A 301-character remark is refused, so HasErrors turns true, and a valid remark
            // afterwards clears the error.
            Assert.True(viewModel.HasErrors);
            Assert.Equal("", checklist.Remark);
            viewModel.Remark = "ok";
            Assert.False(viewModel.HasErrors);
        }

        [Fact]
        public async Task CancellingARunningChecklistMarksItCanceledAndGoesBackToTheStart()
        {
            var checklist = await StartedChecklist(new RecordServiceSpy());
            checklist.Answer(0, 0);

            // Cancelling returns the checklist to AwaitingStart and clears the remark, even though
            // an answer was already given.
            await checklist.CancelAsync();

            Assert.Equal(ExecutorResult.Canceled, checklist.Result);
            Assert.Equal(ChecklistActivityState.AwaitingStart, checklist.State);
            Assert.Equal("", checklist.Remark);
        }
    }

    public class MultipleChecklistTests
    {
        private class Sections : IMultipleBaseChecklist
        {
            /// <summary>
            /// There are two sections: Housing with one item, and Display with two. Each section
            /// and each item gets its own options.
            /// </summary>
            public IEnumerable<IChecklistItems> ChecklistList { get; } = new[]
            {
                new ChecklistItems
                {
                    TitleNameKey = "Clean:Housing", Options = ChecklistTests.Options(),
                    Checklist = new[] { new ChecklistItem("1", "Pan", "Clean:Pan", ChecklistTests.Options()) },
                },
                new ChecklistItems
                {
                    TitleNameKey = "Clean:Display", Options = ChecklistTests.Options(),
                    Checklist = new[]
                    {
                        new ChecklistItem("1", "Glass", "Clean:Glass", ChecklistTests.Options()),
                        new ChecklistItem("2", "Keys", "Clean:Keys", ChecklistTests.Options()),
                    },
                },
            };
        }

        private class CleaningChecklist : MultipleChecklistBaseActivity
        {
            public CleaningChecklist(IMultipleBaseChecklist sections, IRecordService records) : base(sections, records)
            {
            }

            public override string Name => "Cleaning";
        }

        [Fact]
        public async Task MultipleChecklistIsScoredAcrossItsSections()
        {
            var records = new RecordServiceSpy();
            var checklist = new CleaningChecklist(new Sections(), records);
            await checklist.InitializeAsync();
            await checklist.ActivateAsync();
            var sections = checklist.ChecklistList.ToArray();

            Assert.Equal(ChecklistActivityState.Started, checklist.State);
            Assert.Equal(new[] { "1Glass1", "1Keys2" }, sections[1].Checklist.Select(i => i.Identifier));
            sections[0].Checklist.Single().Options[0].IsChecked = true;
            ((SingleBaseChecklist)sections[1]).CheckAllCommand.Execute(sections[1].Checklist.First().Options[0]);
            Assert.Equal(ChecklistActivityState.ReadyToFinish, checklist.State);
            Assert.Equal(ExecutorResult.Passed, sections[1].GetExecutorResult());

            // One failed answer fails its section and so the whole checklist.
            sections[1].Checklist.Last().Options[0].IsChecked = false;
            // Keys is moved from Passed to Failed by clearing one flag and setting the other.
            sections[1].Checklist.Last().Options[1].IsChecked = true;
            await checklist.Finish();

            Assert.Equal(ExecutorResult.Failed, checklist.Result);
            var result = (FormattedResult)records.Records.Single().Single();
            // The titles are the results title followed by one title per section, in section
            // order.
            Assert.Equal(new[] { "Base:Results", "Clean:Housing", "Clean:Display" }, result.Items.OfType<Title>().Select(t => t.Key));
            // The "=" row has an empty key and an empty value and sits between the items and the
            // remark. The remark row is empty because no remark was set.
            Assert.Equal(new[] { "Clean:Pan=Base:Passed", "Clean:Glass=Base:Passed", "Clean:Keys=Base:Failed", "=", "Base:RemarksTitle=" },
                result.Items.OfType<ChecklistParameter>().Select(p => p.Key + "=" + p.Value));
        }

        [Fact]
        public async Task RemarksWithFileNameCharactersAreRefused()
        {
            var checklist = new CleaningChecklist(new Sections(), new RecordServiceSpy());
            await checklist.InitializeAsync();

            // A remark containing "/" makes the setter throw ArgumentException, and a null
            // sections argument makes the constructor throw ArgumentNullException.
            Assert.Throws<ArgumentException>(() => checklist.Remark = "a/b");
            Assert.Throws<ArgumentNullException>(() => new CleaningChecklist(null, new RecordServiceSpy()));
        }
    }
}
