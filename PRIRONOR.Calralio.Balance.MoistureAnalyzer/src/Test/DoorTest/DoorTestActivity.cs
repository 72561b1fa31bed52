using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.DoorTest
{
    /// <summary>
    /// Door test of the moisture analyzer: the technician opens and closes the door (the protective cap) from the
    /// view; the test passes when the analyzer's door cycle counter went up, i.e. the analyzer detected the
    /// movement. It then finishes with its record; otherwise it is Failed and the door can be operated again.
    /// </summary>
    public class DoorTestActivity : ChecklistActivity
    {
        private readonly IDraftShieldDoors _doors;
        private readonly IBalanceStatistics _balanceStatistics;
        private ChecklistItem[] _items;
        private int _doorCyclesAtStart;

        public DoorTestActivity(IDraftShieldDoors doors, IBalanceStatistics balanceStatistics, IRecordService recordService)
            : base(ChecklistActivityState.Started, recordService)
        {
            _doors = doors ?? throw new ArgumentNullException(nameof(doors));
            _balanceStatistics = balanceStatistics ?? throw new ArgumentNullException(nameof(balanceStatistics));
        }

        public override string Name => MoistureAnalyzerText.DoorTestActivityTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// The door cycles the analyzer counted when the test was last read.
        /// </summary>
        public int DoorCycles { get; private set; }

        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Pass },
                new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Fail }
            };
        }

        protected override void OnReset()
        {
            _items = new[] { new ChecklistItem("A)", "DoorTestResult", "MoistureAnalyzer:DoorTestResult", CreateOptions(), false) };
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            _doorCyclesAtStart = DoorCycles = await ReadDoorCyclesAsync(cancellationToken);
            State = ChecklistActivityState.WaitOpenDoor;
        }

        public async Task OpenDoor()
        {
            CurrentTask = _doors.Open(DraftShieldDoor.Both, CancellationTokenSource.Token);
            await CurrentTask;
            State = ChecklistActivityState.DoorOpen;
        }

        /// <summary>
        /// Closes the door and compares the door cycle counter with the one at the start.
        /// </summary>
        public async Task CloseDoor()
        {
            CurrentTask = _doors.Close(DraftShieldDoor.Both, CancellationTokenSource.Token);
            await CurrentTask;
            DoorCycles = await ReadDoorCyclesAsync(CancellationTokenSource.Token);
            bool passed = DoorCycles > _doorCyclesAtStart;
            foreach (var option in _items[0].Options)
            {
                option.IsChecked = option.RelatedResult == (passed ? ExecutorResult.Pass : ExecutorResult.Fail);
            }

            if (!passed)
            {
                State = ChecklistActivityState.Failed;
                return;
            }

            Result = ExecutorResult.Passed;
            CreateRecord();
            State = ChecklistActivityState.Success;
            RaiseCompleted();
        }

        private async Task<int> ReadDoorCyclesAsync(CancellationToken cancellationToken)
        {
            return (await ((BalanceStatistics)_balanceStatistics).GetDoorCyclesInfoAsync(cancellationToken)).Total;
        }

        /// <summary>
        /// The checklist is filled by the door test itself, not by the technician's ticks.
        /// </summary>
        protected override void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
    }
}
