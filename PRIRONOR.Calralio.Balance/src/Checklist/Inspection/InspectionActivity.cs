using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Checklist.Inspection
{
    /// <summary>
    /// Inspection of the balance: the steps of the device's inspection list.
    /// </summary>
    public class InspectionActivity : ChecklistActivity
    {
        private readonly IInspectionList _stepsList;
        private IEnumerable<IChecklistItem> _items;

        public InspectionActivity(IRecordService recordService, IInspectionList stepsList)
            : base(ChecklistActivityState.AwaitingStart, recordService)
        {
            _stepsList = stepsList ?? throw new ArgumentNullException(nameof(stepsList));
        }

        public override string Name => Text.InspectionTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => _stepsList.CreateOptions();

        /// <summary>
        /// The list builds new items on every read: they are taken once per run.
        /// </summary>
        protected override void OnReset()
        {
            _items = _stepsList.Checklist;
        }
    }
}
