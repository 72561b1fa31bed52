using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Checklist.DoorTest
{
    /// <summary>
    /// Door test of a balance with a motorized draft shield: the doors are opened and closed from
    /// the view and the technician checks the movement; the checklist is built anew on every reset.
    /// </summary>
    public class DoorTestActivity : ChecklistActivity
    {
        private readonly IDraftShieldDoors _doors;

        protected ChecklistItem[] _items;

        public DoorTestActivity(IDraftShieldDoors doors, IRecordService recordService, ICore core, IModularBalance modularBalance)
            : base(ChecklistActivityState.AwaitingStart, recordService)
        {
            _doors = doors ?? throw new ArgumentNullException(nameof(doors));
            Core = core ?? throw new ArgumentNullException(nameof(core));
            ModularBalance = modularBalance ?? throw new ArgumentNullException(nameof(modularBalance));
        }

        public override string Name => Text.DoorTestTitle;

        protected ICore Core { get; }

        protected IModularBalance ModularBalance { get; }

        public override IEnumerable<IChecklistItem> Checklist => _items;

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        protected static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass },
                new ChecklistItemOption { Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail }
            };
        }

        protected override void OnReset()
        {
            _items = new[]
            {
                new ChecklistItem("A)", "MotorizedMovementTest", "Balance:MotorizedMovementTest", CreateOptions(), true),
                new ChecklistItem("B)", "MotorizedMovementTestPush", "Balance:MotorizedMovementTestPush", CreateOptions(), true)
            };
        }

        /// <summary>
        /// Opens the doors; the task is kept as the current task, so a cancel waits for it.
        /// </summary>
        public virtual Task OpenAll()
        {
            CurrentTask = _doors.Open(DraftShieldDoor.All, CancellationTokenSource.Token);
            return CurrentTask;
        }

        public virtual Task CloseAll()
        {
            CurrentTask = _doors.Close(DraftShieldDoor.All, CancellationTokenSource.Token);
            return CurrentTask;
        }
    }
}
