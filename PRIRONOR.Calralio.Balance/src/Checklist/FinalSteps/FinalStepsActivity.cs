using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Checklist.FinalSteps
{
    /// <summary>
    /// The last chapter of a balance maintenance: the steps of the device's final steps list,
    /// shown to be done before the balance is handed back.
    /// </summary>
    public class FinalStepsActivity : ChecklistActivity
    {
        private readonly IFinalStepsList _stepsList;

        public FinalStepsActivity(ICore core, IBalance balance, IRecordService recordService, IFinalStepsList stepsList)
            : base(ChecklistActivityState.AwaitingStart, recordService)
        {
            Core = core ?? throw new ArgumentNullException(nameof(core));
            Balance = balance ?? throw new ArgumentNullException(nameof(balance));
            _stepsList = stepsList ?? throw new ArgumentNullException(nameof(stepsList));
        }

        public override string Name => Text.FinalStepsTitle;

        protected ICore Core { get; }

        protected IBalance Balance { get; }

        public override IEnumerable<IChecklistItem> Checklist => _stepsList.Checklist;

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => new IChecklistItemOption[0];
    }
}
